using System.Text.Json;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Synchronize an array of presets with Dalreren Cloud.
    /// POST request to 'api/v2/Presets/Sync.
    /// </summary>
    /// <returns>A Task with an array of PresetResponses containing Ids for each local preset.</returns>
    /// <param name="presets">An array of presets to synchronize with Dalreren Cloud.</param>
    /// <exception cref="Xeption">Throws if the user is not authenticated.</exception>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    public async Task<Preset[]> SynchronizePresetsAsync(Preset[] presets)
        => await this.PostAsync<Preset[], Preset[]>("api/v2/Presets/Sync", presets).ConfigureAwait(false);

    /// <summary>
    /// Get a list of presets that have been added, updated or deleted since a given date.
    /// GET request to 'api/v2/Presets/Sync.
    /// </summary>
    /// <param name="since">Returns presets that have been added, updated or deleted since a given date.</param>
    /// <exception cref="Xeption">Throws if the user is not authenticated.</exception>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    public async Task<Preset[]> GetPresetChangesSinceAsync(DateTime since)
        => await this.GetAsync<Preset[]>($"api/v2/Presets/Sync?since={Uri.EscapeDataString(since.ToString("o"))}").ConfigureAwait(false);
}
