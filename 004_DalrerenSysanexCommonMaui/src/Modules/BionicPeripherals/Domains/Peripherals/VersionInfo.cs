/*
 * Immutable record of firmware and software revision strings.
 */
namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed record VersionInfo
{
    public string? FirmwareRevision { get; init; }
    public string? SoftwareRevision { get; init; }

    public static VersionInfo Create(string? firmwareRevision, string? softwareRevision)
    {
        return new VersionInfo
        {
            FirmwareRevision = firmwareRevision,
            SoftwareRevision = softwareRevision
        };
    }

    /// <summary>
    /// Both revisions are overwritten together, so passing null for one clears it instead of
    /// keeping the earlier value.
    /// </summary>
    public VersionInfo Update(string? firmwareRevision, string? softwareRevision) => this with
    {
        FirmwareRevision = firmwareRevision,
        SoftwareRevision = softwareRevision
    };
}
