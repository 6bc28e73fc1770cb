/*
 * Downloads images over HTTP into an `external-images` folder under the app cache directory and
 * hands back read streams over the cached files. Files are named by the SHA-256 hash of the URL,
 * and a file younger than seven days is reused without a request. Concurrent requests for the same
 * URL share one fetch through a `Lazy<Task>` in `inflight`, and that entry is removed when the
 * fetch ends. Downloads go to a `.tmp` file that is then moved into place. Failures and caller
 * cancellation yield null instead of an exception.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Maui.HttpHandlers;

namespace Dalreren.Sysanex.Common.Maui.Controls.Images;

public sealed class ImageCacheService : IImageCacheService, IDisposable
{
    // Private constants.
    private static readonly TimeSpan CacheDuration = TimeSpan.FromDays(7);

    // Private fields.
    private readonly HttpClient httpClient;
    private readonly string cacheFolder;
    /// <summary>
    /// `ExecutionAndPublication` runs the fetch once even when `GetOrAdd` races. Because the
    /// comparer ignores case, URLs differing only in case share a fetch that uses the first
    /// caller's spelling.
    /// </summary>
    private readonly ConcurrentDictionary<string, Lazy<Task<string>>> inflight = new (
        StringComparer.OrdinalIgnoreCase);

    public ImageCacheService()
    {
        httpClient = new HttpClient(new AuthenticatedHttpClientHandler
        {
            AutomaticDecompression = System.Net.DecompressionMethods.GZip
                                   | System.Net.DecompressionMethods.Deflate,
        })
        {
            // Fetches run with `CancellationToken.None`, so this timeout is the only limit on a
            // single request.
            Timeout = TimeSpan.FromSeconds(20),
        };

        cacheFolder = Path.Combine(FileSystem.CacheDirectory, "external-images");
        Directory.CreateDirectory(cacheFolder);
    }

    public async Task<Stream?> GetImageStreamAsync(
        string url,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(url))
            return null;

        // Later callers for a URL already in flight get the existing `Lazy` and await the same
        // task.
        var lazy = inflight.GetOrAdd(url, key => new Lazy<Task<string>>(
            () => FetchAndForgetAsync(key)!,
            LazyThreadSafetyMode.ExecutionAndPublication));

        try
        {
            // `WaitAsync` ends only this caller's wait on cancellation; the shared fetch keeps
            // running for the others.
            var path = await lazy.Value.WaitAsync(cancellationToken).ConfigureAwait(false);
            // Each caller gets its own `FileStream` and must dispose it.
            return path is null ? null : File.OpenRead(path);
        }
        catch
        {
            // Network errors, non-success status codes, file errors and cancellation all end up
            // here as null.
            return null;
        }
    }

    private async Task<string?> FetchAndForgetAsync(string url)
    {
        try
        {
            // Not tied to any caller's token, so one caller giving up cannot abort a download
            // others still await.
            return await FetchOrGetCachePathAsync(url, CancellationToken.None).ConfigureAwait(false);
        }
        finally
        {
            // The entry is dropped once the fetch ends, not when a waiter gives up, so the next
            // request checks freshness on disk again instead of reusing a completed task.
            inflight.TryRemove(url, out _);
        }
    }

    private async Task<string?> FetchOrGetCachePathAsync(
        string url,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var cachePath = GetCachePath(url);

        if (IsCacheFresh(cachePath))
            return cachePath;

        // Recreated here in case the cache directory was cleared after construction.
        Directory.CreateDirectory(cacheFolder);
        // Writing to a temporary name keeps a partial download from ever appearing at `cachePath`.
        var tempPath = cachePath + ".tmp";
        // `ResponseHeadersRead` streams the body to disk instead of buffering it in memory first.
        using var response = await httpClient.GetAsync(
            url,
            HttpCompletionOption.ResponseHeadersRead,
            cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        await using var networkStream = await response.Content
            .ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        await using var fileStream = File.Create(tempPath);

        await networkStream.CopyToAsync(fileStream, cancellationToken)
            .ConfigureAwait(false);
        // Closed explicitly so the file can be moved; the later `await using` disposal is then a
        // no-op.
        fileStream.Close();

        // `File.Move` without the overwrite flag throws if the target exists, so the stale copy is
        // deleted first.
        if (File.Exists(cachePath))
            File.Delete(cachePath);

        File.Move(tempPath, cachePath);

        // The freshness window restarts from this download.
        File.SetLastWriteTimeUtc(cachePath, DateTime.UtcNow);

        return cachePath;
    }

    private static bool IsCacheFresh(string cachePath)
    {
        if (File.Exists(cachePath) == false)
            return false;

        var lastWrite = File.GetLastWriteTimeUtc(cachePath);
        
        // A file written 6 days ago is fresh, one written 8 days ago is refetched, and exactly 7
        // days still counts as fresh.
        return DateTime.UtcNow - lastWrite <= CacheDuration;
    }

    private string GetCachePath(string url)
    {
        // The 32-byte hash becomes 64 uppercase hex characters, and the URL's own extension is
        // appended.
        var fileName = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)));
        fileName = Path.ChangeExtension(fileName, Path.GetExtension(url));

        return Path.Combine(cacheFolder, fileName);
    }

    public void Dispose() => httpClient.Dispose();
}
