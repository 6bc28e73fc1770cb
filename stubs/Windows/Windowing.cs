// Stand-in for the Windows API: Windows.Graphics/Windows.UI value types, WinUI's Microsoft.UI (window ids, XAML window
// and dependency objects), Microsoft.UI.Windowing.AppWindow and WinRT.Interop.WindowNative.
using System.Collections.Concurrent;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Windows.Foundation;
using Windows.Graphics;

namespace Windows.Graphics
{
    /// <summary>
    /// Handles here are counted up from 1 within the process rather than issued by the OS, and
    /// AppWindow and WindowNative look windows up by that number.
    /// </summary>
    public struct RectInt32 { public int X; public int Y; public int Width; public int Height; }
    public struct SizeInt32 { public int Width; public int Height; }
    public struct PointInt32 { public int X; public int Y; }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A; public byte R; public byte G; public byte B;
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace Microsoft.UI
{
    public readonly record struct WindowId(ulong Value);

    public static class Win32Interop
    {
        public static WindowId GetWindowIdFromWindow(nint hwnd) => new((ulong)hwnd);
    }
}

namespace Microsoft.UI.Xaml
{
    public sealed class DependencyProperty
    {
        internal DependencyProperty(string name) => Name = name;
        public string Name { get; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object?> values = new();
        /// <summary>
        /// A property that was never set gives null in this stub, while WinUI gives the default
        /// value the property was registered with.
        /// </summary>
        public object? GetValue(DependencyProperty dp) => values.GetValueOrDefault(dp);
        public void SetValue(DependencyProperty dp, object? value) => values[dp] = value;
    }

    /// <summary>The native window the platform creates for a MAUI window; the host creates it and passes it to OnWindowCreated.</summary>
    public class Window
    {
        static long lastHandle;

        public Window() => Handle = (nint)Interlocked.Increment(ref lastHandle);

        internal nint Handle { get; }
        public bool ExtendsContentIntoTitleBar { get; set; }
        public AppWindow AppWindow => AppWindow.GetFromWindowId(new WindowId((ulong)Handle));

        /// <summary>The host's run ends once the UI settles after the close request, so there is nothing more to do here.</summary>
        public void Close() { }
    }
}

namespace Microsoft.UI.Xaml.Automation
{
    public static class AutomationProperties
    {
        public static DependencyProperty AutomationIdProperty { get; } = new("AutomationId");
    }
}

namespace WinRT.Interop
{
    public static class WindowNative
    {
        public static nint GetWindowHandle(object target) => target is Microsoft.UI.Xaml.Window w ? w.Handle
            : throw new ArgumentException("Not a native window", nameof(target));
    }
}

namespace Microsoft.UI.Windowing
{
    public sealed class AppWindowClosingEventArgs
    {
        public bool Cancel { get; set; }
    }

    public sealed class AppWindowTitleBar
    {
        public Windows.UI.Color? BackgroundColor { get; set; }
        public Windows.UI.Color? ButtonForegroundColor { get; set; }
        public Windows.UI.Color? ButtonHoverForegroundColor { get; set; }
        public Windows.UI.Color? ButtonHoverBackgroundColor { get; set; }
        public Windows.UI.Color? ButtonPressedForegroundColor { get; set; }
        public Windows.UI.Color? ButtonPressedBackgroundColor { get; set; }
    }

    public sealed class AppWindow
    {
        static readonly ConcurrentDictionary<ulong, AppWindow> windows = new();

        AppWindow(WindowId id) => Id = id;

        public static AppWindow GetFromWindowId(WindowId windowId) => windows.GetOrAdd(windowId.Value, v => new AppWindow(new WindowId(v)));

        public WindowId Id { get; }
        public AppWindowTitleBar TitleBar { get; } = new();
        public PointInt32 Position { get; private set; }
        public SizeInt32 Size { get; private set; }

        public event TypedEventHandler<AppWindow, AppWindowClosingEventArgs>? Closing;

        public void MoveAndResize(RectInt32 rect)
        {
            Position = new PointInt32 { X = rect.X, Y = rect.Y };
            Size = new SizeInt32 { Width = rect.Width, Height = rect.Height };
        }

        /// <summary>Host hook: what the user's click on the close button does. False when a handler cancelled the close.</summary>
        public bool RequestClose()
        {
            var args = new AppWindowClosingEventArgs();
            Closing?.Invoke(this, args);
            return !args.Cancel;
        }
    }
}
