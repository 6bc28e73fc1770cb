/*
 * Answers whether the device currently has internet access and registers callbacks for
 * connectivity changes, passing both requests to the injected broker. Each public method runs its
 * body through a TryCatch overload, so callers only see this service's exception types. A null
 * handler becomes a validation exception, and any other failure is wrapped as a service exception.
 */
using Microsoft.Maui.Networking;
using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities
{
    internal class ConnectivityService(IConnectivityBroker connectivityBroker) : IConnectivityService
    {
        private readonly IConnectivityBroker connectivityBroker = connectivityBroker;

        private delegate bool ReturningBooleanFunction();
        private delegate void VoidFunction();

        /// <summary>
        /// Returns true only when the broker reports NetworkAccess.Internet; any other value, such
        /// as ConstrainedInternet or Local, yields false.
        /// </summary>
        public bool IsConnectedToInternet() =>
            TryCatch(() =>
            {
                return connectivityBroker.GetNetworkAccess() == NetworkAccess.Internet ? true : false;
            });

        /// <summary>
        /// The void lambda binds to the VoidFunction overload of TryCatch, which is the only
        /// overload that maps the null-handler exception to a validation exception.
        /// </summary>
        public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler) =>
            TryCatch(() =>
            {
                // Validation runs first, so a null handler never reaches the broker.
                ValidateAction(connectivityChangedEventHandler);
                connectivityBroker.RegisterConnectivityChangedEventHandler(connectivityChangedEventHandler);
            });

        /// <summary>
        /// This overload has no validation path, so every exception, whatever its type, is wrapped
        /// twice: first in a FailedConnectivityServiceException, then in a
        /// ConnectivityServiceException.
        /// </summary>
        private static bool TryCatch(ReturningBooleanFunction returningBooleanFunction)
        {
            try
            {
                return returningBooleanFunction();
            }
            catch (Exception exception)
            {
                var failedConnectivityServiceException = new FailedConnectivityServiceException(exception);
                throw new ConnectivityServiceException(failedConnectivityServiceException);
            }
        }

        private static void TryCatch(VoidFunction voidFunction)
        {
            try
            {
                voidFunction();
            }
            catch (NullConnectivityChangedEventException nullConnectivityChangedEventException)
            {
                throw new ConnectivityValidationException(nullConnectivityChangedEventException);
            }
            catch (Exception exception)
            {
                var failedConnectivityServiceException = new FailedConnectivityServiceException(exception);
                throw new ConnectivityServiceException(failedConnectivityServiceException);
            }
        }

        private static void ValidateAction(Action action)
        {
            if (action is null)
            {
                throw new NullConnectivityChangedEventException();
            }
        }
    }
}
