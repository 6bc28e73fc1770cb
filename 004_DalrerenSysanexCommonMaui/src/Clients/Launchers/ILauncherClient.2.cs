/*
 * Declares opening the email application and the user app's store page.
 */
namespace Dalreren.Sysanex.Common.Maui.Clients.Launchers
{
    public interface ILauncherClient
    {
        ValueTask LaunchEmailApplicationAsync();
        Task LaunchUserAppInStoreAsync();
    }
}
