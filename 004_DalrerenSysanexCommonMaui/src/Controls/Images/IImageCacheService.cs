/*
 * Returns a stream, or null, for an image URL; the request can be cancelled.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Images
{
    public interface IImageCacheService
    {
        Task<Stream?> GetImageStreamAsync(
            string url,
            CancellationToken cancellationToken = default);
    }
}
