/*
 * Fetches an image from an `IExternalImageService` at the control's current width and height,
 * decodes it into a SkiaSharp bitmap, and paints it aspect-fit and centered on the canvas. A load
 * starts when `Source` changes or when the size changes by more than half a unit, and each new
 * load cancels the previous one through the shared `loadCts`. The decoded bitmap is swapped in
 * under `bitmapGate` off the UI thread. The old bitmap is disposed on the main thread before the
 * canvas is invalidated. Detaching the handler disposes the bitmap and cancels any pending load.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace Dalreren.Sysanex.Common.Maui.Controls.Images;

public partial class ExternalImageSourceControl : ContentView
{
    /// <summary>
    /// Resolved on first use by `ImageService` and then reused.
    /// </summary>
    private IExternalImageService? imageService;
    /// <summary>
    /// Written by `LoadAsync`, possibly off the UI thread, and read by the paint handler, so every
    /// access goes through `bitmapGate`.
    /// </summary>
    private SKBitmap? bitmap;
    private CancellationTokenSource? loadCts;
    private readonly Lock bitmapGate = new ();
    /// <summary>
    /// Size that last triggered a load; both start at 0, so the first positive allocation always
    /// loads.
    /// </summary>
    private double lastWidth;
    private double lastHeight;

    public ExternalImageSourceControl()
    {
        InitializeComponent();
    }

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
    
    /// <summary>
    /// A null result is not cached, so a missing app or unregistered service is looked up again on
    /// the next access.
    /// </summary>
    private IExternalImageService? ImageService =>
        imageService ?? (imageService = IPlatformApplication.Current?.Services.GetService<IExternalImageService>());


    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source),
            typeof(string),
            typeof(ExternalImageSourceControl),
            default(string),
            BindingMode.OneWay,
            propertyChanged: OnSourceChanged);

    private static void OnSourceChanged(
        BindableObject bindable,
        object oldValue,
        object newValue)
    {
        if (bindable is ExternalImageSourceControl control)
        {
            // Source changed, so we need to reload the image.
            control.QueueImageLoad();
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (width <= 0 || height <= 0)
            return;

        // Changes of half a unit or less are ignored: 100 to 100.3 keeps the image, while 100 to
        // 101 reloads it.
        if (Math.Abs(width - lastWidth) > 0.5 || Math.Abs(height - lastHeight) > 0.5)
        {
            // Container percentage-height just resolved, so we reload the image in the new
            // resolution because we want the image to meet the precise container dimensions.
            lastWidth = width;
            lastHeight = height;
            QueueImageLoad();
        }
    }

    private void QueueImageLoad()
    {
        // Before layout the size is not positive, so a `Source` set early is loaded later by
        // `OnSizeAllocated` instead.
        if (Width <= 0 || Height <= 0)
            return;

        // Cancelling the earlier load makes it stop at its cancellation check instead of
        // overwriting a newer bitmap.
        loadCts?.Cancel();
        loadCts?.Dispose();
        loadCts = new CancellationTokenSource();

        // Fire-and-forget; `LoadAsync` catches its own exceptions.
        _ = LoadAsync(loadCts.Token);
    }

    private async System.Threading.Tasks.Task LoadAsync(
        CancellationToken cancellationToken)
    {
        var service = ImageService;
        // With no service or no `Source`, the current bitmap stays on screen.
        if (service is null || string.IsNullOrEmpty(Source))
            return;

        try
        {
            await using var srcStream = await service
                .GetImageStreamAsync(Source, Width, Height, cancellationToken)
                .ConfigureAwait(false);
            if (srcStream is null)
                return;

            using var managedStream = new SKManagedStream(srcStream);
            var newBitmap = SKBitmap.Decode(managedStream);
            // Undecodable data leaves the previous image in place.
            if (newBitmap is null)
                return;

            // A load superseded during download or decode stops here without touching `bitmap`.
            cancellationToken.ThrowIfCancellationRequested();

            SKBitmap? oldBitmap;
            using (bitmapGate.EnterScope())
            {
                oldBitmap = bitmap;
                bitmap = newBitmap;
            }

            // Disposing on the main thread, after the swap, keeps the old bitmap from being freed
            // while a paint there may still be drawing it.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                oldBitmap?.Dispose();
                CanvasView.InvalidateSurface();
            });
        }
        catch (OperationCanceledException)
        {
        }
        catch
        {
            // Ignored.
        }
    }

    private void OnCanvasPaintSurface(object? sender, SKPaintSurfaceEventArgs e)
    {
        // Cleared first so nothing stale shows when there is no bitmap.
        e.Surface.Canvas.Clear(SKColors.Transparent);

        SKBitmap? bitmap;
        // Only the reference is read under the lock; drawing happens outside it.
        using (bitmapGate.EnterScope())
        {
            bitmap = this.bitmap;
        }

        if (bitmap is null || bitmap.Width <= 0 || bitmap.Height <= 0)
            return;

        float imgW = e.Info.Width;
        float imgH = e.Info.Height;
        float destW = imgW;
        float destH = imgH;

        // Calculate a "Fit" scale. This makes sure the image is fully visible
        // and not cropped, preserving the aspect ratio.
        var scale = Math.Min(imgW / bitmap.Width, imgH / bitmap.Height);
        destW = bitmap.Width * scale;
        destH = bitmap.Height * scale;
        
        // Scale is to fit, so we position it in the center.
        var offsetX = (imgW - destW) / 2f;
        var offsetY = (imgH - destH) / 2f;
        var destRect = new SKRect(offsetX, offsetY, offsetX + destW, offsetY + destH);

        e.Surface.Canvas.DrawBitmap(bitmap, destRect);
    }
    
    protected override void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        // A null new handler means the view is being detached from its platform view.
        if (args.NewHandler is null)
        {
            // Handler is being detached - release the bitmap.
            using (bitmapGate.EnterScope())
            {
                bitmap?.Dispose();
                bitmap = null;
            }
            loadCts?.Cancel();
            loadCts?.Dispose();
            loadCts = null;
        }
        base.OnHandlerChanging(args);
    }
}
