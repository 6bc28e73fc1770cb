/*
 * Defines a .NET MAUI content view that shows a peripheral's firmware details, exposing the last
 * update text, current version text, a button visibility flag and an update command as bindable
 * properties. Each property is a plain wrapper over its static BindableProperty, so a parent page
 * can set or bind it like a built-in control property.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using Dalreren.Sysanex.Common.Maui.Utils;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.FirmwareInformations;

public partial class PeripheralFirmwareDetails : ContentView
{
    /// <summary>
    /// Defaults to "-" so an unset control shows a dash, and OneWay means values flow only from the
    /// binding source into this control.
    /// </summary>
    public static readonly BindableProperty LastUpdateProperty =
        BindableProperty.Create(nameof(LastUpdate), typeof(string), typeof(PeripheralFirmwareDetails), "-",
            BindingMode.OneWay);

    /// <summary>
    /// Uses the same "-" default and one-way flow as LastUpdate.
    /// </summary>
    public static readonly BindableProperty CurrentVersionProperty =
        BindableProperty.Create(nameof(CurrentVersion), typeof(string), typeof(PeripheralFirmwareDetails), "-",
            BindingMode.OneWay);

    public static readonly BindableProperty ShowUpdateButtonProperty =
        BindableProperty.Create(nameof(ShowUpdateButton), typeof(bool), typeof(PeripheralFirmwareDetails), null,
            BindingMode.OneWay);

    /// <summary>
    /// Defaults to null, so UpdateCommand returns null until a command is set or bound.
    /// </summary>
    public static readonly BindableProperty UpdateCommandProperty =
        BindableProperty.Create(nameof(UpdateCommand), typeof(ICommand), typeof(PeripheralFirmwareDetails), null,
            BindingMode.OneWay);

    public string LastUpdate
    {
        // Reading and writing through GetValue and SetValue keeps direct assignments, bindings and
        // styles on one stored value with change notification.
        get => (string)GetValue(LastUpdateProperty);
        set => SetValue(LastUpdateProperty, value);
    }

    public string CurrentVersion
    {
        get => (string)GetValue(CurrentVersionProperty);
        set => SetValue(CurrentVersionProperty, value);
    }

    public bool ShowUpdateButton
    {
        get => (bool)GetValue(ShowUpdateButtonProperty);
        set => SetValue(ShowUpdateButtonProperty, value);
    }

    public ICommand UpdateCommand
    {
        get => (ICommand)GetValue(UpdateCommandProperty);
        set => SetValue(UpdateCommandProperty, value);
    }

    public PeripheralFirmwareDetails()
    {
        // InitializeComponent comes from the generated half of this partial class and loads the
        // XAML layout, so it must run before any child element is used.
        InitializeComponent();
    }
}
