/*
 * Records one numeric value of a named device setting for a peripheral. Its id and UTC creation
 * time are fixed when the object is constructed.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using Peripheral = Dalreren.Sysanex.Common.Models.Peripherals.Peripheral;

namespace Dalreren.Sysanex.Common.Maui.Models.DeviceSettingSnapshots;

public class DeviceSettingSnapshot
{
    /// <summary>
    /// Version 7 GUIDs start with a timestamp, so ids sort roughly in creation order.
    /// </summary>
    public Guid Id { get; private set; } = Guid.CreateVersion7();
    public double NumericValue { get; set; }
    public string? SettingName { get; set; }
    public string? PeripheralId { get; set; }
    public Peripheral? Peripheral { get; set; }
    public DateTime Created { get; private set; } = DateTime.UtcNow;
}
