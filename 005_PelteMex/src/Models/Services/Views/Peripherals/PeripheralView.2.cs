/*
 * Describes a peripheral for views: identity, pin code, type, firmware details and app info, with
 * Firmwares starting as an empty list rather than null.
 */
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using CommunityToolkit.Mvvm.ComponentModel;

namespace PelteMex.Models.Services.Views.Peripherals;
public partial class PeripheralView : ObservableObject
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string PinCode { get; set; }
    public PeripheralType Type { get; set; }

    /// <summary>
    /// Generated BatteryPercentage and FirmwareVersion properties notify bindings;
    /// CurrentFirmwareRevision is plain and raises no change event.
    /// </summary>
    [ObservableProperty]
    public int batteryPercentage;

    [ObservableProperty]
    public string firmwareVersion;
    public string CurrentFirmwareRevision { get; set; }
    public DeviceAppInfo AppInfo { get; set; }

    public List<Firmware> Firmwares { get; set; } = new();
}
