namespace Dalreren.Sysanex.Common.Brokers.Files
{
    /// <summary>
    /// Thin wrapper over file access so services can be tested without a disk.
    /// </summary>
    public interface IFileBroker
    {
        bool FileExists(string path);
        /// <summary>
        /// The caller owns the returned stream and must dispose it.
        /// </summary>
        FileStream ReadFile(string path);
        Task WriteFileAsync(string path, string content, CancellationToken cancellationToken);

        /// <returns>The full path to the cache directory (with trailing slash). The directory will be created if it does not exist</returns>
        string GetCacheDirectory();
    }
}
