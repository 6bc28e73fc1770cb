using System;
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// A set of firmware images released together for one peripheral type.
/// </summary>
public class FirmwareRelease
{
    public Guid Id { get; set; }

    public DateTime Created { get; set; }

    public DateTime Modified { get; set; }

    public DateTime ReleaseDate { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ReleaseNotes { get; set; }

    public bool IsActive { get; set; }

    public PeripheralType PeripheralType { get; set; }

    public int Major { get; set; }
    public int Minor { get; set; }
    public int Patch { get; set; }

    /// <summary>
    /// Same form as Firmware.VersionString, so 12, 3 and 45 show as "12.03.045".
    /// </summary>
    public string Version => $"{Major:D2}.{Minor:D2}.{Patch:D3}";

    public string AuthorId { get; set; }

    public Guid? PrerequisiteFirmwareReleaseId { get; set; }

    // Virtual reference fields.
    public User Author { get; set; }

    public FirmwareRelease PrerequisiteFirmwareRelease { get; set; }

    public List<Firmware> Firmwares { get; set; } = new();

    public List<FirmwareReleaseFirmware> FirmwareReleaseFirmwares { get; set; } = new();
}
