using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Launchers.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.Launchers;

public class LauncherClient : ILauncherClient
{
    /// <summary>
    /// On iOS this opens the mail app, Windows throws, and every other platform silently does
    /// nothing.
    /// </summary>
    public async ValueTask LaunchEmailApplicationAsync()
    {
        if (OperatingSystem.IsIOS())
        {
            await Launcher.Default.OpenAsync("message:");
        }
        else if (OperatingSystem.IsWindows())
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// This always fails: the PlatformNotSupportedException is wrapped in a LauncherClientException
    /// whose inner cause is null.
    /// </summary>
    public async Task LaunchUserAppInStoreAsync() =>
        await TryCatch(async () =>
        {
            await Task.FromException(new PlatformNotSupportedException());
        });

    private static async Task TryCatch(TaskFunction taskFunction)
    {
        try
        {
            await taskFunction();
        }
        catch (Exception exception)
        {
            // The "as" cast gives null for non-Xeption exceptions, so their details are lost.
            throw new LauncherClientException(exception as Xeptions.Xeption);
        }
    }

    private delegate Task TaskFunction();
}
