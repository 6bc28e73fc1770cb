/*
 * A canvas view that parses SVG markup from `Source` on a background task into an `SKPicture` and
 * paints it aspect-fit and centered, optionally recolored with `TintColor`. Drawing first goes
 * into an off-screen `SKImage`, cached by pixel size and tint, so repaints with the same size and
 * tint only blit that image. `_loadVersion` discards parse results that a newer `Source` has
 * superseded. Measurement derives the height from the picture's aspect ratio and the available
 * width. Detaching the handler disposes the picture, the parser and the cached image.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Svg.Skia;

namespace Dalreren.Sysanex.Common.Maui.Controls.Images;

public class SvgImageControl : SKCanvasView
{
    /// <summary>
    /// Holds the SVG markup itself, which is parsed directly with `FromSvg`.
    /// </summary>
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(
            nameof(Source),
            typeof(string),
            typeof(SvgImageControl),
            propertyChanged: OnSourceChanged);

    /// <summary>
    /// No default is given, so the tint starts as null and the picture is drawn in its own colors.
    /// </summary>
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(
            nameof(TintColor),
            typeof(Microsoft.Maui.Graphics.Color),
            typeof(SvgImageControl),
            propertyChanged: OnTintColorChanged);

    private SKSvg? _svg;
    private SKPicture? _picture;
    /// <summary>
    /// The cached render plus the pixel size and tint it was made for; `OnPaintSurface` compares
    /// all three before reusing it.
    /// </summary>
    private SKImage? _cachedImage;
    private int _cachedWidth;
    private int _cachedHeight;
    private SKColor? _cachedTintColor;
    /// <summary>
    /// Bumped on every load; a finished parse is applied only if its captured version is still the
    /// latest.
    /// </summary>
    private int _loadVersion;

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public Microsoft.Maui.Graphics.Color TintColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (SvgImageControl)bindable;
        // `LoadPictureAsync` is async void, so this returns before parsing finishes.
        control.LoadPictureAsync(newValue as string);
    }

    private static void OnTintColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (SvgImageControl)bindable;
        control.InvalidateCache();
        control.InvalidateSurface();
    }

    private async void LoadPictureAsync(string? svgContent)
    {
        // Captured before the await so a later `Source` change can be detected afterwards.
        var version = ++_loadVersion;
        InvalidateCache();

        // The old picture is dropped at once, so the control paints blank while the new markup
        // parses.
        _picture?.Dispose();
        _picture = null;

        _svg?.Dispose();
        _svg = null;

        if (string.IsNullOrWhiteSpace(svgContent))
        {
            InvalidateSurface();
            return;
        }

        try
        {
            // Parsing runs on the thread pool to keep the UI thread free; `FromSvg` may return a
            // null picture.
            var (svg, picture) = await Task.Run(() =>
            {
                var task = new SKSvg();
                var result = task.FromSvg(svgContent);

                return (task, result);
            });

            // Example: `Source` A takes version 1 and `Source` B takes version 2; when A's parse
            // finishes, 1 ≠ 2 and its result is disposed.
            if (version != _loadVersion)
            {
                // A newer source was set while this one was parsing, so this result is dropped.
                picture?.Dispose();
                svg.Dispose();
                return;
            }

            _svg = svg;
            _picture = picture;
        }
        catch
        {
            // Swallow to keep SvgImageControl #UI responsive and avoid noisy logs,
            // because UI #performance is critical for its success.
        }

        InvalidateSurface();
        // The measured size depends on the picture's aspect ratio, so layout is redone.
        InvalidateMeasure();
    }

    private void InvalidateCache()
    {
        _cachedImage?.Dispose();
        _cachedImage = null;
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);

        var canvas = e.Surface.Canvas;
        canvas.Clear(SKColors.Transparent);

        if (_picture is null)
            return;

        var width = e.Info.Width;
        var height = e.Info.Height;
        if (width <= 0 || height <= 0)
            return;

        var tintColor = GetSkColor(TintColor);

        // Re-renders only when there is no cached image or the pixel size or tint differs from the
        // cached one.
        if (_cachedImage is null || _cachedWidth != width || _cachedHeight != height || _cachedTintColor != tintColor)
        {
            _cachedImage?.Dispose();
            _cachedImage = RenderToImage(width, height, tintColor);
            _cachedWidth = width;
            _cachedHeight = height;
            _cachedTintColor = tintColor;
        }

        if (_cachedImage is not null)
        {
            // The cached image already matches the surface's pixel size, so it is drawn at the
            // origin unscaled.
            canvas.DrawImage(_cachedImage, 0, 0);
        }
    }

    protected override Microsoft.Maui.Graphics.Size MeasureOverride(double widthConstraint, double heightConstraint)
    {
        if (_picture is null)
            return Microsoft.Maui.Graphics.Size.Zero;

        var cull = _picture.CullRect;
        if (cull.Width <= 0 || cull.Height <= 0)
            return Microsoft.Maui.Graphics.Size.Zero;

        // An unset request is negative, so the constraint is used; otherwise the request is capped
        // by the constraint.
        var requestedWidth = WidthRequest >= 0 ? Math.Min(WidthRequest, widthConstraint) : widthConstraint;
        var requestedHeight = HeightRequest >= 0 ? Math.Min(HeightRequest, heightConstraint) : heightConstraint;

        // Example: a 200x100 cull rect gives ratio 0.5; with width 300 and height 400 available,
        // the result is 300 x min(150, 400) = 300x150.
        var ratio = cull.Height / cull.Width;

        if (!double.IsInfinity(requestedWidth) && !double.IsNaN(requestedWidth))
        {
            var height = Math.Min(requestedWidth * ratio, requestedHeight);

            return new Microsoft.Maui.Graphics.Size(requestedWidth, height);
        }

        // An unbounded or NaN width cannot fix a height, so the base measurement is used.
        return base.MeasureOverride(widthConstraint, heightConstraint);
    }

    private SKImage? RenderToImage(int width, int height, SKColor? tint)
    {
        if (_picture is null)
            return null;

        var cull = _picture.CullRect;
        if (cull.Width <= 0 || cull.Height <= 0)
            return null;

        using var surface = SKSurface.Create(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
        // `SKSurface.Create` returns null when the surface cannot be allocated.
        if (surface is null)
            return null;

        var canvas = surface.Canvas;
        canvas.Clear(SKColors.Transparent);

        var scaleX = (float)width / cull.Width;
        var scaleY = (float)height / cull.Height;
        // Example: a 200x100 cull rect in 100x100 pixels gives scale 0.5, a 100x50 image, tx 0 and
        // ty 25.
        var scale = Math.Min(scaleX, scaleY);

        var scaledWidth = cull.Width * scale;
        var scaledHeight = cull.Height * scale;
        // Subtracting the cull origin times the scale moves content whose bounds do not start at
        // (0,0) into the centered box.
        var tx = (width - scaledWidth) / 2 - cull.Left * scale;
        var ty = (height - scaledHeight) / 2 - cull.Top * scale;

        canvas.Translate((float)tx, (float)ty);
        canvas.Scale(scale);

        if (tint.HasValue)
        {
            using var paint = new SKPaint();
            // `SrcIn` replaces every drawn pixel's color with the tint while keeping that pixel's
            // alpha, turning the SVG into a single-color silhouette.
            paint.ColorFilter = SKColorFilter.CreateBlendMode(tint.Value, SKBlendMode.SrcIn);

            // Draw the SVG as a layer to ensure its alpha channel is respected.
            canvas.DrawPicture(_picture, paint);
        }
        else
        {
            canvas.DrawPicture(_picture);
        }

        // The returned snapshot belongs to the caller; the surface itself is disposed by the
        // `using`.
        return surface.Snapshot();
    }

    private static SKColor? GetSkColor(Microsoft.Maui.Graphics.Color? color)
    {
        if (color is null)
            return null;

        // Each component in 0–1 is scaled and truncated: 1.0 becomes 255 and 0.5 becomes 127.
        return new SKColor(
            (byte)(color.Red * 255),
            (byte)(color.Green * 255),
            (byte)(color.Blue * 255),
            (byte)(color.Alpha * 255));
    }

    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        // A null new handler means the view is being detached from its platform view.
        if (args.NewHandler == null)
        {
            InvalidateCache();

            _picture?.Dispose();
            _picture = null;

            _svg?.Dispose();
            _svg = null;
        }

        base.OnHandlerChanging(args);
    }
}
