// Stand-in for SkiaSharp.Views.Maui.Controls (package not served here): SKCanvasView creates a
// SkiaSharp raster surface of its size (in device pixels unless IgnorePixelScaling) and raises
// PaintSurface with it whenever it is resized or invalidated; UseSkiaSharp hooks it into the builder.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    public class SKCanvasView : View
    {
        public static readonly BindableProperty IgnorePixelScalingProperty = BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false,
            propertyChanged: (b, _, _) => ((SKCanvasView)b).InvalidateSurface());

        public bool IgnorePixelScaling
        {
            get => (bool)GetValue(IgnorePixelScalingProperty);
            set => SetValue(IgnorePixelScalingProperty, value);
        }

        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

        /// <summary>Paints now: a new surface of the current size is created and handed to OnPaintSurface.</summary>
        public void InvalidateSurface()
        {
            var scale = IgnorePixelScaling ? 1d : Density();
            var width = (int)Math.Round(Width * scale);
            var height = (int)Math.Round(Height * scale);
            if (width <= 0 || height <= 0)
                return;

            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using var surface = SKSurface.Create(info);
            if (surface is null)
                return;
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
            surface.Canvas.Flush();
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        private static double Density()
        {
            try
            {
                var density = DeviceDisplay.Current.MainDisplayInfo.Density;
                return density > 0 ? density : 1;
            }
            catch (Exception)
            {
                // No display information on this host: one pixel per unit.
                return 1;
            }
        }
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>The canvas paints into its own surfaces here, so no platform handler is registered.</summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
