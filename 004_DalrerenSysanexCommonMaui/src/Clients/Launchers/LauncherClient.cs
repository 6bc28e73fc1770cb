/*
 * Launches external apps through MAUI's Launcher. Opening the store listing always fails with a
 * LauncherClientException that wraps PlatformNotSupportedException.
 */
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Launchers.Exceptions;
using Microsoft.Maui.ApplicationModel;

namespace Dalreren.Sysanex.Common.Maui.Clients.Launchers;

public class LauncherClient : ILauncherClient
{
    delegate Task TaskFunction();

    /// <summary>
    /// Not routed through TryCatch, so exceptions reach the caller unwrapped. On iOS the "message:"
    /// URI is opened; on platforms other than iOS and Windows the method returns without doing
    /// anything.
    /// </summary>
    public async ValueTask LaunchEmailApplicationAsync()
    {
        if (OperatingSystem.IsIOS())
        {
            await Microsoft.Maui.ApplicationModel.Launcher.Default.OpenAsync("message:");
        }
        else if (OperatingSystem.IsWindows())
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The exception surfaces when the returned task is awaited, not at the call.
    /// </summary>
    public Task LaunchUserAppInStoreAsync() =>
        TryCatch(async () => throw new PlatformNotSupportedException());

    /// <summary>
    /// Every exception is wrapped in LauncherClientException, through an Xeption that keeps it as
    /// the cause.
    /// </summary>
    private static async Task TryCatch(TaskFunction taskFunction)
    {
        try
        {
            await taskFunction();
        }
        catch (Exception exception)
        {
            var launcherClientException = new LauncherClientException(new Xeptions.Xeption(exception.Message, exception));
            throw launcherClientException;
        }
    }
}
