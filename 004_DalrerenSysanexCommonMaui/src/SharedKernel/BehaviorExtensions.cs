/*
 * Registers each type in the assembly of T that implements a closed IValidator<> as a transient
 * service under each such interface. A class that validates two request types can therefore be
 * resolved under both.
 */
using System.Reflection;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public static class BehaviorExtensions
{
    public static IServiceCollection AddValidatorsFromAssemblyContaining<T>(
        this IServiceCollection services)
    {
        var validatorTypes = typeof(T)
            .GetTypeInfo()
            .Assembly
            .GetTypes()
            .Where(t => t.GetInterfaces().Any(i =>
                i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IValidator<>)))
            .ToList();

        foreach (var implementation in validatorTypes)
        {
            foreach (var @interface in implementation.GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IValidator<>)))
            {
                // AddTransient adds a registration rather than replacing one, so several
                // validators for one request type all resolve together as an IEnumerable.
                services.AddTransient(@interface, implementation);
            }
        }

        return services;
    }
}
