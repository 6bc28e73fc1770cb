/*
 * Searches media by posting a search body to the cloud API's media search path.
 */
using System.Text.Json;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    private const string BaseMediaPath = "api/v2/media";

    /// <summary>
    /// Copies the shared options, which the constructor made read-only, so names can switch to
    /// snake_case lower.
    /// </summary>
    private JsonSerializerOptions GetMediaSerializerOptions()
        => new(this.JsonSerializerOptions)
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower
        };

    /// <summary>
    /// Only the reply is read with these options, because PostContentAsync still writes the body
    /// camelCase.
    /// </summary>
    public async Task<DeviceSettingMetadataMediaCollection?> SearchMediaAsync(string expression, string includeField) =>
        await this.PostAsync<SearchBody, DeviceSettingMetadataMediaCollection?>(
            $"{BaseMediaPath}/search",
            new SearchBody(expression, includeField),
            serializerOptions: this.GetMediaSerializerOptions()
        ).ConfigureAwait(false);
}
