using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Sends a GET request to 'api/v2/I18N/Translations' returning translations for the given tags since cutOffDate.
    /// </summary>
    /// <returns>A list of translation terms.</returns>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    public async Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime cutOffDate) =>
        await GetAsync<List<TranslationTerm>>($"api/v2/I18N/Translations?tags={string.Join(',', tags)}&since={cutOffDate:yyyy-MM-ddTHH:mm:ss.ff}").ConfigureAwait(false);
}
