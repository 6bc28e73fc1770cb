/*
 * Finishes the common library's setup after the container is built by passing the provider to
 * Manager.Instance, and returns the same provider for chaining.
 */
using System;
using Microsoft.Extensions.Configuration;
using Dalreren.Sysanex.Common.Models.Configurations;

namespace Dalreren.Sysanex.Common.Extensions
{
    public static class ServiceProviderExtensions
    {
        public static IServiceProvider UseDalrerenSysanexCommon(this IServiceProvider serviceProvider)
        {
            Manager.Instance.InternalConfigureWithServices(serviceProvider);
            return serviceProvider;
        }
    }
}
