/*
 * Internal connectivity layer with the client's two members, and unlike the broker it reports a
 * bool instead of a NetworkAccess value.
 */
using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using System.Diagnostics.CodeAnalysis;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities
{
    internal interface IConnectivityService 
    {
        bool IsConnectedToInternet();

        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
