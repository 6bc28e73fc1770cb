/*
 * Builds a resized, secure delivery URL for an image source and display size, then fetches that
 * URL's stream through the injected cache service. GetImageStreamAsync returns null for a null or
 * empty source; otherwise it calls BuildUrl and awaits the cache without resuming on the captured
 * context.
 */
using CloudinaryDotNet;

namespace Dalreren.Sysanex.Common.Maui.Controls.Images;

public sealed class ExternalImageService : IExternalImageService
{
   private IImageCacheService _imageCacheService;

   private const string CloudHostName = "media-registry.example/api/v2/media";
       
    public ExternalImageService(IImageCacheService imageCacheService)
    {
        _imageCacheService = imageCacheService;
    }

    public async Task<Stream?> GetImageStreamAsync(string source, double width, double height, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(source))
            return null;

        var url = BuildUrl(source, width, height);
        return await _imageCacheService.GetImageStreamAsync(url, cancellationToken).ConfigureAwait(false);
    }

    private static string BuildUrl(string source, double width, double height)
    {
        // The device pixel ratio comes from the main display's density, which is read each time a
        // URL is built.
        var transformation = new Transformation()
            .Dpr(Microsoft.Maui.Devices.DeviceDisplay.Current.MainDisplayInfo.Density)
            .Crop("fill")   // Resize without distortion
            .FetchFormat("auto")    // Format based on user agent (eg use webp if the app is running on Chrome)
            .Quality("auto");   // No need to use high quality images as long as the image isn't visibly low quality

        var compressedImageHeight = (int)Math.Ceiling(height);
        // Sizes round up, so a height of 99.2 becomes 100; a zero or negative size leaves that
        // dimension out of the transformation.
        if (height > 0)
            transformation.Height(compressedImageHeight);

        var compressedImageWidth = (int)Math.Ceiling(width);
        if (width > 0)
            transformation.Width(compressedImageWidth);

        var url = new Url("your-cloud-name")
            .ResourceType("image")
            .Type("upload")
            .Source(source)
            .Transform(transformation)
            .Secure(true);

        // With Secure(true) set, this points the built URL at CloudHostName as its host.
        url.SecureDistribution(CloudHostName);
        
        return url.BuildUrl();
    }
}
