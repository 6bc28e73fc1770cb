/*
 * Declares reading the current network access level and registering a callback for connectivity
 * changes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Connectivities
{
    internal interface IConnectivityBroker
    {
        NetworkAccess GetNetworkAccess();

        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
