using CommunityToolkit.Maui.Converters;
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.FirmwareInformations;

/// <summary>
/// Firmware row of a peripheral card: a firmware label with an icon
/// (<see cref="BionicIcon.FirmwareSource"/>) and, while the device is connected,
/// a badge showing an up-to-date / update-available state.
/// </summary>
public partial class PeripheralFirmwareCardTrailingView
{
    /// <summary>
    /// Defaults to false, so the status badge stays hidden until a caller sets this.
    /// </summary>
    public static readonly BindableProperty IsDeviceConnectedProperty = BindableProperty.Create(
        nameof(IsDeviceConnected),
        typeof(bool),
        typeof(PeripheralFirmwareCardTrailingView));

    /// <summary>
    /// False, the default, activates the UpToDate state and true the UpdateAvailable state, because
    /// the XAML state triggers bind this value once directly and once inverted.
    /// </summary>
    public static readonly BindableProperty IsUpdateAvailableProperty = BindableProperty.Create(
        nameof(IsUpdateAvailable),
        typeof(bool),
        typeof(PeripheralFirmwareCardTrailingView));

    public bool IsDeviceConnected
    {
        get => (bool)GetValue(IsDeviceConnectedProperty);
        set => SetValue(IsDeviceConnectedProperty, value);
    }

    public bool IsUpdateAvailable
    {
        get => (bool)GetValue(IsUpdateAvailableProperty);
        set => SetValue(IsUpdateAvailableProperty, value);
    }

    public PeripheralFirmwareCardTrailingView()
    {
        InitializeComponent();
    }
}
