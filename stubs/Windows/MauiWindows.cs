// Stand-in for the Windows API: the Windows-only parts of .NET MAUI (lifecycle events AddWindows/OnWindowCreated,
// Color.ToWindowsColor), which the MAUI package carries only in its Windows build.

namespace Microsoft.Maui.LifecycleEvents
{
    public interface IWindowsLifecycleBuilder : ILifecycleBuilder { }

    public static class WindowsLifecycle
    {
        /// <summary>Raised by the platform (here the host: services.InvokeLifecycleEvents) once the native window exists.</summary>
        public delegate void OnWindowCreated(Microsoft.UI.Xaml.Window window);
    }

    public static class WindowsLifecycleExtensions
    {
        public static ILifecycleBuilder AddWindows(this ILifecycleBuilder builder, Action<IWindowsLifecycleBuilder> configureDelegate)
        {
            configureDelegate(new WindowsLifecycleBuilder(builder));
            return builder;
        }

        public static IWindowsLifecycleBuilder OnWindowCreated(this IWindowsLifecycleBuilder lifecycle, WindowsLifecycle.OnWindowCreated del)
        {
            lifecycle.AddEvent(nameof(WindowsLifecycle.OnWindowCreated), del);
            return lifecycle;
        }

        sealed class WindowsLifecycleBuilder(ILifecycleBuilder builder) : IWindowsLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class WindowsColorExtensions
    {
        public static Windows.UI.Color ToWindowsColor(this Microsoft.Maui.Graphics.Color color)
        {
            color.ToRgba(out var r, out var g, out var b, out var a);
            return new Windows.UI.Color { A = a, R = r, G = g, B = b };
        }
    }
}
