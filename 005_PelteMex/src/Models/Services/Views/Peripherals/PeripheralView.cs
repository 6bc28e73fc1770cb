/*
 * View model for a connected peripheral: identity, pairing code, type, app info and known
 * firmwares. Battery percentage and firmware version can change while the view is shown, so they
 * raise change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Models.Services.Views.Peripherals;

public partial class PeripheralView : ObservableObject
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string PinCode { get; set; }
    public PeripheralType Type { get; set; }

    /// <summary>
    /// Each field gets a generated property (BatteryPercentage, FirmwareVersion) that notifies
    /// bindings when it is set.
    /// </summary>
    [ObservableProperty]
    public int batteryPercentage;
    [ObservableProperty]
    public string firmwareVersion;

    public string CurrentFirmwareRevision { get; set; }
    public DeviceAppInfo AppInfo { get; set; }
    public List<Firmware> Firmwares { get; set; } = [];
}
