/*
 * Hands the built service provider to the Manager singleton that UseCommonDatabase configured with
 * the collection earlier.
 */
namespace Dalreren.Sysanex.Common.Extensions;

public static class ServiceProviderExtensions
{
  public static IServiceProvider UseDalrerenSysanexCommon(this IServiceProvider serviceProvider)
  {
    Manager.Instance.InternalConfigureWithServices(serviceProvider);
    return serviceProvider;
  }
}
