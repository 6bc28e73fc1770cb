namespace Dalreren.Sysanex.Common.Constants;

/// <summary>
/// Device identity resolved by the library, including which family matched the serial number.
/// </summary>
public class DeviceInfo
{
    public string? Name { get; internal set; } //invariant english name
    public long Value { get; internal set; } //numeric value
    public string? PlatformName { get; internal set; } //Platform name
    public string? FamilyName { get; internal set; } //Family name
    public string? SerialNumber { get; internal set; } //Matched Serial number
    public bool SupportsVarBaseDisFirmwareRevision { get; internal set; } //BaseDisFirmwareRevision is supported for the platform
}
