/*
 * Join entity that links one firmware to one firmware release by their Guid ids, with navigation
 * references to both.
 */
using System;

namespace Dalreren.Sysanex.Common.Models;

public class FirmwareReleaseFirmware
{
    public Guid FirmwareId { get; set; }

    public Guid FirmwareReleaseId { get; set; }

    // Virtual reference fields.
    public Firmware        Firmware        { get; set; }
    public FirmwareRelease FirmwareRelease { get; set; }
}
