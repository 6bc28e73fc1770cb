/*
 * Forwards MAUI connectivity change events to a single registered callback and reports the current
 * network access.
 */
using Microsoft.Maui.Networking;
using System;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Connectivities
{
    internal class ConnectivityBroker : IConnectivityBroker, IDisposable
    {
        /// <summary>
        /// This field is static, so one callback serves all instances, and registering replaces the
        /// previous callback instead of adding to it. Each undisposed instance keeps its own
        /// subscription, so two live instances call the callback twice per change.
        /// </summary>
        private static Action? connectivityChanged;

        public ConnectivityBroker() =>
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

        public NetworkAccess GetNetworkAccess() =>
            Connectivity.Current.NetworkAccess;

        public void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler) =>
            ConnectivityBroker.connectivityChanged = connectivityChangedEventHandler;

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e) =>
            connectivityChanged?.Invoke();

        public void Dispose() =>
            Connectivity.ConnectivityChanged -= this.Connectivity_ConnectivityChanged;
    }
}
