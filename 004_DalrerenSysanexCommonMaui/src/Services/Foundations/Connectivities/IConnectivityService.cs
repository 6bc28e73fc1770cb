/*
 * Internal connectivity service with the same two members as the public connectivity client.
 */
namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities
{
    internal interface IConnectivityService
    {
        bool IsConnectedToInternet();
        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
