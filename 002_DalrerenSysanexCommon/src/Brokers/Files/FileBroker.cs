/*
 * Wraps static file-system calls behind an interface: opening a file for reading, writing text
 * asynchronously, checking existence, and reporting the system temp path as the cache directory.
 */
namespace Dalreren.Sysanex.Common.Brokers.Files
{
    internal class FileBroker : IFileBroker
    {
        /// <summary>
        /// The caller owns the returned stream and must dispose it to release the file handle.
        /// </summary>
        public FileStream ReadFile(string path) =>
            File.OpenRead(path);

        public async Task WriteFileAsync(string path, string content, CancellationToken cancellationToken) =>
            await File.WriteAllTextAsync(path, content, cancellationToken);

        public bool FileExists(string path) => 
            File.Exists(path);

        public string GetCacheDirectory() =>
            Path.GetTempPath();
    }
}
