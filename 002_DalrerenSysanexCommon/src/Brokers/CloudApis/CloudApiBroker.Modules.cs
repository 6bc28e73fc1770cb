/*
 * Fetches one module by id, or a list filtered by a nameStartsWith query value, as Document
 * objects from the cloud API.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    public async Task<Document> GetModuleAsync(string id)
        => await this.GetAsync<Document>($"api/v2/Modules/{id}");

    public async Task<List<Document>> GetModulesAsync(string nameStartsWith)
        => await this.GetAsync<List<Document>>($"api/v2/Modules?nameStartsWith={nameStartsWith}");
}
