/*
 * Wraps a connectivity broker so callers can check for internet access or register a change
 * handler, with every failure rethrown as one of this service's own exception types. Each public
 * method runs its work inside the TryCatch overload that matches its return type. The boolean
 * overload turns any exception into a service exception. The void overload first turns a null
 * handler into a validation exception.
 */
using System;

using Microsoft.Maui.Networking;

using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities;

internal class ConnectivityService : IConnectivityService
{
    private readonly IConnectivityBroker connectivityBroker;

    public ConnectivityService(IConnectivityBroker connectivityBroker)
    {
        this.connectivityBroker = connectivityBroker;
    }

    /// <summary>
    /// True only when the broker reports NetworkAccess.Internet; Local, ConstrainedInternet, None
    /// and Unknown all give false.
    /// </summary>
    public bool IsConnectedToInternet() =>
        TryCatch(() => connectivityBroker.GetNetworkAccess() == NetworkAccess.Internet);

    public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler) =>
        TryCatch(() =>
        {
            // Validation runs inside the lambda so that its exception reaches the catch that maps
            // it to ConnectivityValidationException instead of escaping unwrapped.
            ValidateAction(connectivityChangedEventHandler);

            connectivityBroker.RegisterConnectivityChangedEventHandler(connectivityChangedEventHandler);
        });

    private static bool TryCatch(ReturningBooleanFunction returningBooleanFunction)
    {
        try
        {
            return returningBooleanFunction();
        }
        catch (Exception exception)
        {
            throw new ConnectivityServiceException(new FailedConnectivityServiceException(exception));
        }
    }

    private static void TryCatch(VoidFunction voidFunction)
    {
        try
        {
            voidFunction();
        }
        catch (NullConnectivityChangedEventException nullAction)
        {
            throw new ConnectivityValidationException(nullAction);
        }
        catch (Exception exception)
        {
            throw new ConnectivityServiceException(new FailedConnectivityServiceException(exception));
        }
    }

    private static void ValidateAction(Action action)
    {
        if (action is null)
        {
            throw new NullConnectivityChangedEventException();
        }
    }

    private delegate bool ReturningBooleanFunction();
    private delegate void VoidFunction();
}
