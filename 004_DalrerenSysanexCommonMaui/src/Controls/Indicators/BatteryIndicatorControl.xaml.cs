/*
 * Shows a battery level as one of five SVG icons on a matching background color. The constructor
 * builds the visuals once after InitializeComponent, because the static callback fires only on
 * later changes to BatteryLevel.
 */
using Dalreren.Sysanex.Common.Maui.Utils;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Indicators;

public partial class BatteryIndicatorControl : ContentView
{
    /// <summary>
    /// With no default given, the level starts at 0, so an unbound control shows the empty icon.
    /// </summary>
    public static readonly BindableProperty BatteryLevelProperty =
        BindableProperty.Create(
            nameof(BatteryLevel),
            typeof(int),
            typeof(BatteryIndicatorControl),
            propertyChanged: BatteryLevelChanged);

    public int BatteryLevel
    {
        get => (int)GetValue(BatteryLevelProperty);
        set => SetValue(BatteryLevelProperty, value);
    }

    public BatteryIndicatorControl()
    {
        InitializeComponent();
        BuildUI();
    }

    private static void BatteryLevelChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BatteryIndicatorControl control)
            control.BuildUI();
    }

    private void BuildUI()
    {
        // Arms are tried top to bottom and bounds are exclusive: 75 shows the 75 icon, 26 to 50
        // the 50 icon in warning color, 1 to 25 the 25 icon, and 0 or below the empty icon.
        var (icon, color) = BatteryLevel switch
        {
            > 75 => (SysaNexSvgIcons.BatteryFull, ColorTokens.PositiveBackground),
            > 50 => (SysaNexSvgIcons.Battery75, ColorTokens.PositiveBackground),
            > 25 => (SysaNexSvgIcons.Battery50, ColorTokens.WarningLightBackground),
            > 0 => (SysaNexSvgIcons.Battery25, ColorTokens.NegativeBackground),
            _ => (SysaNexSvgIcons.BatteryNone, ColorTokens.BackgroundDark)
        };

        SvgImageControl.Source = icon;
        Container.Background = color;
    }
}
