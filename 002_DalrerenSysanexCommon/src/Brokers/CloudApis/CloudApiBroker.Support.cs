using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Sends a POST request to 'api/v2/Support/SubmitReport' to submit a support report.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task SubmitReportAsync(SubmitReportRequest submitReportRequest)
        => await PostWithoutResponseAsync(
            $"api/v2/Support/SubmitReport", submitReportRequest);

    /// <summary>
    /// Sends a POST request to 'api/v2/Sync/Compressed' with the compressed sync packet.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task SyncCompressedPacketAsync(byte[] compressedSyncPacket)
        => await PostWithoutResponseAsync("api/v2/Sync/Compressed", compressedSyncPacket).ConfigureAwait(false);
}
