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
    /// whose inner Xeption keeps it as the cause.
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
            // The exception is kept as the cause of the inner Xeption.
            throw new LauncherClientException(new Xeptions.Xeption(exception.Message, exception));
        }
    }

    private delegate Task TaskFunction();
}
