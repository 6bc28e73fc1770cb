using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// The id may also be a release's access code, which the cloud resolves to that release.
    /// </summary>
    public async Task<FirmwareRelease?> GetFirmwareReleaseAsync(string id)
        => await this.GetAsync<FirmwareRelease>($"api/v2/FirmwareReleases/{Uri.EscapeDataString(id)}").ConfigureAwait(false);

    /// <summary>
    /// The peripheral type is sent by name, for example "peripheralType=Rheo3".
    /// </summary>
    public async Task<FirmwareRelease?> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType)
        => await this.GetAsync<FirmwareRelease>($"api/v2/FirmwareReleases/Latest?peripheralType={peripheralType}").ConfigureAwait(false);
}
