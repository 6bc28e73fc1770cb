/*
 * Internal wrapper over MAUI networking that reads the current NetworkAccess and registers a
 * parameterless callback for connectivity changes.
 */
using Microsoft.Maui.Networking;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Connectivities
{
    internal interface IConnectivityBroker
    {
        NetworkAccess GetNetworkAccess();
        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
