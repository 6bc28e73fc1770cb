/*
 * Public connectivity view that reduces network access to a yes-or-no internet check and accepts
 * change callbacks.
 */
namespace Dalreren.Sysanex.Common.Maui.Clients.Connectivities
{
    public interface IConnectivityClient
    {
        bool IsConnectedToInternet();

        void RegisterConnectivityChangedEventHandler(Action connectivityChangedEventHandler);
    }
}
