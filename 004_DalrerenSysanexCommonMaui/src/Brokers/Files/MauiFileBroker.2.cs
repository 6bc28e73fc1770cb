/*
 * Passes file reads, writes and existence checks straight to System.IO and reports the MAUI cache
 * directory.
 */
using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Brokers.Files;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Files
{
    internal class MauiFileBroker : IFileBroker
    {
        /// <summary>
        /// Returns an open stream that the caller owns and must dispose.
        /// </summary>
        public FileStream ReadFile(string path) =>
            File.OpenRead(path);

        /// <summary>
        /// Creates the file or overwrites all of its content.
        /// </summary>
        public async Task WriteFileAsync(string path, string content, CancellationToken cancellationToken) =>
            await File.WriteAllTextAsync(path, content, cancellationToken);

        public bool FileExists(string path) =>
            File.Exists(path);

        public string GetCacheDirectory() =>
            FileSystem.CacheDirectory;
    }
}
