using System.Globalization;
using System.Resources;
using System.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;

namespace Dalreren.Sysanex.Common.Maui.Resources
{
    /// <summary>
    /// Resolves text from the Translation table by a key of id plus culture name, then from the
    /// wrapped manager, then a bracketed placeholder. Example: id "Login" under "de-DE" gives key
    /// "Login_de-DE" and placeholder "[Login_de-DE]".
    /// </summary>
    public class DbResourceManager : ResourceManager
    {
        private ResourceManager defaultResourceManager;

        public DbResourceManager(ResourceManager defaultResourceManager)
        {
            this.defaultResourceManager = defaultResourceManager;
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }

        /// <summary>
        /// An empty id returns an empty string and is never cached. The cache is static, so all
        /// instances share entries. Placeholders are cached too, so a translation added later
        /// appears only once the entry sits unused for five minutes.
        /// </summary>
        public override string GetString(string id, CultureInfo? culture)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty; // Return empty if the resource ID is null or empty
            }

            // If culture is not provided, use the current UI culture
            if (culture == null)
            {
                // A null culture resolves to the current UI culture, so entries are keyed per UI
                // culture name.
                culture = CultureInfo.CurrentUICulture;
            }

            // Build the cache key for the resource
            string key = id + "_" + culture.Name;

            // Return the result by either fetching from the cache or the database
            return MemoryCache.GetOrCreate(key, entry =>
            {
                // Set cache expiration
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);

                // Create a new instance of BionicDbContext for each query
                using (var dbContext = Manager.Instance.GetContext())
                {
                    // Text from the database is HTML-decoded before use, and whitespace-only text
                    // counts as missing.
                    var translation = dbContext.Set<Dalreren.Sysanex.Common.Models.Translation>().AsNoTracking()
                        .FirstOrDefault(translation => translation.Id == key);

                    // If the resource is found in the database, decode HTML and return it
                    if (!string.IsNullOrWhiteSpace(translation?.Text))
                    {
                        return HttpUtility.HtmlDecode(translation.Text);
                    }

                    // If not found, fallback to the default resource manager
                    var defaultResourceString = defaultResourceManager.GetString(id, culture);

                    // If the resource is found in the default resource file, store in cache and return
                    if (!string.IsNullOrEmpty(defaultResourceString))
                    {
                        MemoryCache.Set(key, defaultResourceString);
                        return defaultResourceString;
                    }

                    // Return a fallback value if no resource is found
                    return $"[{key}]";
                }
            });
        }

        // MemoryCache accessible only within this class
        private static MemoryCache MemoryCache { get; } = new MemoryCache(new MemoryCacheOptions
        {
            ExpirationScanFrequency = TimeSpan.FromMinutes(5)  // How frequently cache expiration is checked
        });
    }

}
