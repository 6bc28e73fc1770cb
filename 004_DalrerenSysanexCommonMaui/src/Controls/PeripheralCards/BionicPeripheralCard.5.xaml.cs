using System.Windows.Input;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// Card component representing a bionic peripheral device with details, actions, and connection toggle.
/// </summary>
public partial class BionicPeripheralCard : ContentView
{
    /// <summary>
    /// Gets or sets the image source for the device icon.
    /// </summary>
    public string? DeviceImageSource
    {
        // String and command getters use reference casts, so a stored null reads back as null.
        // Only a value of another type throws.
        get => (string?)GetValue(DeviceImageSourceProperty);
        // Writing through SetValue instead of a field lets XAML bindings and change notifications
        // see the new value. Every setter here follows this rule.
        set => SetValue(DeviceImageSourceProperty, value);
    }

    /// <summary>
    /// Gets or sets the display title (e.g., device model).
    /// </summary>
    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the device is currently connected.
    /// </summary>
    public bool IsConnected
    {
        // This is an unboxing cast, so a stored null or non-bool value throws instead of reading
        // as false. The same holds for ShowEditAction, ShowDeleteAction and BatteryPercentage.
        get => (bool)GetValue(IsConnectedProperty);
        set => SetValue(IsConnectedProperty, value);
    }

    /// <summary>
    /// Gets or sets the device serial number.
    /// </summary>
    public string? SerialNumber
    {
        get => (string?)GetValue(SerialNumberProperty);
        set => SetValue(SerialNumberProperty, value);
    }

    /// <summary>
    /// Gets or sets the tag/side text (e.g., Right, Left, LKD1, RKD1).
    /// </summary>
    public string? TagText
    {
        get => (string?)GetValue(TagTextProperty);
        set => SetValue(TagTextProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the edit action should be visible.
    /// </summary>
    public bool ShowEditAction
    {
        get => (bool)GetValue(ShowEditActionProperty);
        set => SetValue(ShowEditActionProperty, value);
    }

    /// <summary>
    /// Gets or sets the command to execute when the user selects "Details".
    /// </summary>
    public ICommand? DetailsCommand
    {
        get => (ICommand?)GetValue(DetailsCommandProperty);
        set => SetValue(DetailsCommandProperty, value);
    }

    /// <summary>
    /// Gets the internal command used to toggle the connection state.
    /// </summary>
    public ICommand? ToggleConnectionInternalCommand => ToggleCommand;

    /// <summary>
    /// Gets or sets the battery percentage (0-100); displayed when connected.
    /// </summary>
    public int BatteryPercentage
    {
        get => (int)GetValue(BatteryPercentageProperty);
        // The value is stored as given and nothing here clamps it to 0-100, so callers own that
        // range.
        set => SetValue(BatteryPercentageProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the remove/detach action should be visible.
    /// </summary>
    public bool ShowDeleteAction
    {
        get => (bool)GetValue(ShowDeleteActionProperty);
        set => SetValue(ShowDeleteActionProperty, value);
    }

    /// <summary>
    /// Gets or sets the command to execute when the user selects "Remove".
    /// </summary>
    public ICommand? DeleteCommand
    {
        get => (ICommand?)GetValue(DeleteCommandProperty);
        set => SetValue(DeleteCommandProperty, value);
    }
}
