using CommunityToolkit.Maui.Behaviors;
using Dalreren.Sysanex.Common.Maui.Utils;
using Microsoft.Maui;

using Image = Microsoft.Maui.Controls.Image;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// Compact status indicator that visually represents Bluetooth connection state using an image (icon)
/// and a tint color.
/// Exposes an <see cref="IsConnected"/> bindable property which toggles the current visual state.
/// </summary>
public partial class BluetoothStatusIndicator : ContentView
{
    /// <summary>
    /// Bindable property for the current connection state. Changing this triggers a visual state transition.
    /// </summary>
    public static readonly BindableProperty IsConnectedProperty = BindableProperty.Create(
            nameof(IsConnected),
            typeof(bool),
            typeof(BluetoothStatusIndicator),
            default(bool),
            propertyChanged: OnIsConnectedChanged);

    public BluetoothStatusIndicator()
    {
        InitializeComponent();
        // The change callback fires only when the value changes, and the false default never does.
        // This call is what first puts StatusImage into a named state.
        ApplyVisualState(IsConnected);
    }

    /// <summary>
    /// Gets or sets whether Bluetooth is currently connected.
    /// </summary>
    public bool IsConnected
    {
        get => (bool)GetValue(IsConnectedProperty);
        set => SetValue(IsConnectedProperty, value);
    }

    private static void OnIsConnectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BluetoothStatusIndicator indicator)
        {
            indicator.ApplyVisualState((bool)newValue);
        }
    }

    private void ApplyVisualState(bool isConnected)
    {
        var stateName = isConnected ? "Connected" : "Disconnected";
        // The target is StatusImage, not this view, because ConnectionStates is declared on the
        // Image. An unknown state name changes nothing.
        VisualStateManager.GoToState(StatusImage, stateName);
    }
}
