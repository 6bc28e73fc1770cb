/*
 * Wraps MAUI's static connectivity API: each instance subscribes to the platform
 * ConnectivityChanged event when constructed and unsubscribes in Dispose. Every change is
 * forwarded to one static callback shared by all instances, and network access is read live from
 * the platform on each call.
 */
using System;
using Microsoft.Maui.Networking;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;

internal class ConnectivityBroker : IConnectivityBroker, IDisposable
{
    static Action connectivityChanged;

    public ConnectivityBroker()
    {
        Connectivity.ConnectivityChanged += this.Connectivity_ConnectivityChanged;
    }

    public NetworkAccess GetNetworkAccess()
    {
        return Connectivity.Current.NetworkAccess;
    }

    public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler)
    {
        // The handler is assigned, not added with +=, so only the most recently registered handler
        // is called, whichever instance registered it.
        connectivityChanged = connectivityChangedEventHandler;
    }

    void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        connectivityChanged?.Invoke();
    }

    public void Dispose()
    {
        Connectivity.ConnectivityChanged -= this.Connectivity_ConnectivityChanged;
    }
}
