/*
 * Registers the error presenter and generic error handler, the domain event dispatcher, the
 * Mediator pipeline behaviors for guards and validation, and the guard evaluators.
 */
using Mediator;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;
using Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Errors;
using Dalreren.Sysanex.Common.Maui.SharedKernel.Validations;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddModuleServices(this IServiceCollection services)
    {
        services.AddSingleton<IUiErrorPresenter, UiErrorPresenter>();
        // The generic handler is registered as an IUiErrorHandler so that the presenter receives
        // it alongside any other handlers registered under that interface.
        services.AddSingleton<IUiErrorHandler, GenericUiErrorHandler>();

        services.AddSingleton<IDomainEventDispatcher, DomainEventDispatcher>();
        services.AddSingleton(typeof(IPipelineBehavior<,>), typeof(GuardBehavior<,>));
        services.AddSingleton(typeof(IPipelineBehavior<,>), typeof(ValidationBehavior<,>));

        // Each evaluator is added rather than replaced, so consumers of IGuardEvaluator receive
        // both.
        services.AddTransient<IGuardEvaluator, BluetoothPermissionGuardEvaluator>();
        services.AddTransient<IGuardEvaluator, ConnectivityRequiredGuardEvaluator>();

        return services;
    }
}
