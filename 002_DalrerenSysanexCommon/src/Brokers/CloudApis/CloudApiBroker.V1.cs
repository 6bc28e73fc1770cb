using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Sends a POST request to 'api/v1/Authentication' authenticating the email and password of a user towards Dalreren Cloud and returns a CloudAuthenticationResponse upon success.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    /// <exception cref="Xeption">Throws if the request is not successful.</exception>
    public async Task<CloudAuthenticationResponseV1> PostCloudSignInV1Async(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        await PostAsync<CloudAuthenticationRequest, CloudAuthenticationResponseV1>($"api/v1/Authentication", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a POST request to 'api/v1/SyncExz' to synchronize device data in a tab separated packet with gzip compression.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task SyncCompressedPacketV1Async(byte[] compressedSyncPacket)
    {
        // The stream wraps the array without copying it. It is disposed together with the
        // StreamContent once the POST completes.
        var dataStream = new MemoryStream(compressedSyncPacket);
        // The gzip MIME type routes the call to the raw stream path, so the packet must already be
        // gzip-compressed. Passing the byte[] directly would send it as base64 JSON instead.
        await PostWithoutResponseAsync($"api/v1/SyncExz", dataStream, "application/gzip").ConfigureAwait(false);
    }

    /// <summary>
    /// Sends a GET request to 'api/v1/I18N/GetTranslationTerms' returning translations for the given tags since cutOffDate.
    /// </summary>
    /// <returns>A list of translation terms.</returns>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    public async Task<List<TranslationTerm>> GetTranslationsV1Async(List<string> tags, DateTime cutOffDate) =>
        await GetAsync<List<TranslationTerm>>($"api/v1/I18N/GetTranslationTerms?tags={string.Join(',', tags)}&since={cutOffDate:yyyy-MM-ddTHH:mm:ss.ff}").ConfigureAwait(false);
}
