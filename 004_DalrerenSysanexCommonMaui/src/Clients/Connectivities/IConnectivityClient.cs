/*
 * Public connectivity API offering a yes/no internet check and a callback registration for
 * connectivity changes.
 */
namespace Dalreren.Sysanex.Common.Maui.Clients.Connectivities
{
    public interface IConnectivityClient
    {
        bool IsConnectedToInternet();
        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
