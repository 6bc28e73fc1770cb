/*
 * Thin wrapper over System.IO for opening, writing and checking files, plus MAUI's app cache
 * directory path.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Brokers.Files;
using Microsoft.Maui.Storage;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Files;

internal class MauiFileBroker : IFileBroker
{
    /// <summary>
    /// Returns an open read stream; the caller owns it and must dispose it.
    /// </summary>
    public FileStream ReadFile(string path) =>
        File.OpenRead(path);

    public async Task WriteFileAsync(string path, string content, CancellationToken cancellationToken) =>
        await File.WriteAllTextAsync(path, content, cancellationToken);

    public bool FileExists(string path) =>
        File.Exists(path);

    public string GetCacheDirectory() =>
        FileSystem.CacheDirectory;
}
