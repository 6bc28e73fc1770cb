/*
 * Holds firmware state for binding; the toolkit generates each partial property's body, raising
 * PropertyChanged when a set value differs from the current one.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.FirmwareInformations;

public partial class PeripheralFirmwareContext : ObservableObject
{
    [ObservableProperty]
    public partial string LastUpdate { get; set; }

    [ObservableProperty]
    public partial string CurrentVersion { get; set; }

    [ObservableProperty]
    public partial bool CanBeUpdate { get; set; }

    [ObservableProperty]
    public partial bool IsDeviceConnected { get; set; }

    /// <summary>
    /// The command is itself observable, so replacing it updates bindings.
    /// </summary>
    [ObservableProperty]
    public partial ICommand UpdateFirmware { get; set; }
}
