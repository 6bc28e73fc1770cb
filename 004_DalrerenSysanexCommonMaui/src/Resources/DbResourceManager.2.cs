/*
 * Resolves localized strings from a database translation table first, then from a wrapped resource
 * manager, caching answers in a process-wide memory cache keyed by id and culture name. A miss
 * everywhere yields the key in brackets.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Resources
{
    public class DbResourceManager : System.Resources.ResourceManager
    {
        private readonly System.Resources.ResourceManager defaultResourceManager;

        /// <summary>
        /// Static, so every instance shares one cache; expired entries are scanned for every five
        /// minutes.
        /// </summary>
        private static MemoryCache MemoryCache { get; } = new MemoryCache(
    new MemoryCacheOptions
    {
        ExpirationScanFrequency = TimeSpan.FromMinutes(5)
    });

        public DbResourceManager(System.Resources.ResourceManager defaultResourceManager)
        {
            this.defaultResourceManager = defaultResourceManager;
        }

        public override string GetString(string name) => GetString(name, null);

        public override string GetString(string id, CultureInfo culture)
        {
            // A null or empty id returns an empty string without touching the cache or database.
            if (string.IsNullOrEmpty(id)) { return string.Empty; }

            culture ??= CultureInfo.CurrentUICulture;

            // Example: id "Save" under culture "de-DE" gives key "Save_de-DE", which is also the
            // Translation row id queried below.
            string cacheKey = $"{id}_{culture.Name}";

            // The factory runs only on a cache miss; its return value, including the bracketed
            // key, is cached with a five-minute sliding expiry.
            return MemoryCache.GetOrCreate(cacheKey, entry =>
            {
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);

                using var context = Manager.Instance.GetContext();

                var translation = context.Set<Translation>()
                       .AsNoTracking()
                       .Where(translation => translation.Id == cacheKey)
                       .Select(translation => translation.Text)
                       .FirstOrDefault();

                // Whitespace-only database text counts as missing and falls through to the wrapped
                // manager.
                if (!string.IsNullOrWhiteSpace(translation))
                {
                    return translation;
                }

                // Not found in DB – fallback to RESX via original manager
                string fallback = defaultResourceManager.GetString(id, culture);

                if (!string.IsNullOrEmpty(fallback))
                {
                    MemoryCache.Set(cacheKey, fallback);
                    return fallback;
                }
                // Not found anywhere, display the key
                return $"[{cacheKey}]";
            });
        }
    }
}
