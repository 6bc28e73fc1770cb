/*
 * Declares the two connectivity operations a broker supplies: reading current network access and
 * registering a single change callback.
 */
using System;
using Microsoft.Maui.Networking;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;

internal interface IConnectivityBroker
{
    NetworkAccess GetNetworkAccess();
    void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
}
