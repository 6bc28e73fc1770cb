// Part of the console host standing in for MAUI's Windows platform: the native window and its lifecycle events.
using Microsoft.Maui.LifecycleEvents;

namespace ConsoleHost;

public static class WindowsPlatform
{
    /// <summary>Creates the native window and raises the app's OnWindowCreated events, as the Windows platform does.</summary>
    public static Microsoft.UI.Xaml.Window Created(Host host)
    {
        var window = new Microsoft.UI.Xaml.Window();
        foreach (var created in host.Services.GetRequiredService<ILifecycleEventService>().GetEventDelegates<WindowsLifecycle.OnWindowCreated>(nameof(WindowsLifecycle.OnWindowCreated)))
            created(window);
        return window;
    }

    /// <summary>The user closes the window: AppWindow.Closing is raised.</summary>
    public static void Close(Microsoft.UI.Xaml.Window window) => window.AppWindow.RequestClose();
}
