using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    public async Task<Firmware> GetFirmwareAsync(string id)
        => await this.GetAsync<Firmware>($"api/v2/Firmwares/{id}");

    /// <summary>
    /// Enums are sent as their integer values, so a type value of 2 becomes "type=2". The other
    /// values are escaped before being inserted into the URL.
    /// </summary>
    public async Task<List<Firmware>> GetFirmwaresAsync(string regexPattern, Firmware.FirmwareType type, Firmware.FirmwareBoardType boardType, Firmware.FirmwareDistributionType distributionType)
        => await this.GetAsync<List<Firmware>>($"api/v2/Firmwares?regexPattern={System.Uri.EscapeDataString(regexPattern)}&type={(int)type}&boardType={(int)boardType}&distributionType={(int)distributionType}");
}
