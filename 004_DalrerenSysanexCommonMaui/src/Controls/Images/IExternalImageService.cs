/*
 * Gets an image as a stream, or null, for a source at the given width and height; the request can
 * be cancelled.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Images
{
    public interface IExternalImageService
    {
        Task<Stream?> GetImageStreamAsync(
            string source,
            double width,
            double height,
            CancellationToken cancellationToken = default);
    }
}
