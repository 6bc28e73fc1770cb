/*
 * Describes a firmware query by a regex pattern plus firmware, board and distribution types, using
 * camel-case JSON names and enums nested in Firmware.
 */
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.Web;

public class FirmwareRequest
{
    [JsonPropertyName("regexPattern")]
    public string RegexPattern { get; set; }
    [JsonPropertyName("type")]
    public Firmware.FirmwareType Type { get; set; }
    [JsonPropertyName("boardType")]
    public Firmware.FirmwareBoardType BoardType { get; set; }
    [JsonPropertyName("distributionType")]
    public Firmware.FirmwareDistributionType DistributionType { get; set; }
}
