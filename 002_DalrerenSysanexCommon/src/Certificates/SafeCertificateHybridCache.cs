using System.Collections.Generic;
using Dalreren.Sysanex.Common.Brokers.Storages;

namespace Dalreren.Sysanex.Common.Certificates;

/// <summary>
/// Hybrid (memory/disk) cache for <see cref="SafeCertificate"/>.
/// </summary>
internal static class SafeCertificateHybridCache
{
    /// <summary>
    /// Keyed by the lower-cased host, so every path and scheme on one host shares a single pinned
    /// certificate. This is a plain Dictionary with no locking of its own.
    /// </summary>
    private static readonly Dictionary<string, SafeCertificate> pinningCache = [];
    private static readonly object pinningCacheLock = new();
    private static readonly Lazy<ISecureStorageBroker> secureStorageBroker = new(Manager.Instance.GetService<ISecureStorageBroker>);

    internal static void Remove(Uri uri)
    {
        // Remove certificate from memory cache
        lock (pinningCacheLock) { pinningCache.Remove(uri.Host.ToLower()); }

        // Remove certificate from disk cache
        secureStorageBroker.Value.EnsureSafeCertificateRemoved(uri.Host.ToLower());
    }

    /// <summary>
    /// Returns null when neither memory nor disk holds an entry. A disk hit is not copied into the
    /// memory cache here.
    /// </summary>
    internal static async Task<SafeCertificate?> GetAsync(Uri uri)
    {
        // Try to read from memory cache
        SafeCertificate? cachedSafeCertificate;
        lock (pinningCacheLock)
        {
            if (pinningCache.TryGetValue(uri.Host.ToLower(), out cachedSafeCertificate))
            {
                return cachedSafeCertificate;
            }
        }

        // If not found in memory cache read from disk
        cachedSafeCertificate = await secureStorageBroker.Value
            .SelectSafeCertificateAsync(uri.Host.ToLower());

        return cachedSafeCertificate;
    }

    internal static async Task SetAsync(Uri uri, SafeCertificate safeCertificate)
    {
        // Memory is written before disk, so if the disk upsert fails, memory still holds the new
        // certificate.
        lock (pinningCacheLock) { pinningCache[uri.Host.ToLower()] = safeCertificate; }
        await secureStorageBroker.Value
            .UpsertSafeCertificateAsync(uri.Host.ToLower(), safeCertificate);
    }
}
