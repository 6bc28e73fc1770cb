/*
 * Shows either a battery value label or a no-data label, depending on whether the bound battery
 * level is positive. Both construction and every change to the level run the same visibility
 * update.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Dalreren.Sysanex.Common.Maui.Controls.Labels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BatteryLabel : ContentView
{
    private static void OnBatteryLevelChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BatteryLabel label)
        {
            label.UpdateView();
        }
    }

    public static readonly BindableProperty BatteryLevelProperty = BindableProperty.Create(nameof(BatteryLevel), typeof(int), typeof(BatteryLabel), null, BindingMode.OneWay, null, OnBatteryLevelChanged);

    public int BatteryLevel
    {
        get => (int)GetValue(BatteryLevelProperty);
        set => SetValue(BatteryLevelProperty, value);
    }

    public BatteryLabel()
    {
        InitializeComponent();
        // Sets the starting visibility, since the change callback runs only when the level
        // changes.
        UpdateView();
    }

    private void UpdateView()
    {
        // Zero or below counts as unknown: 0 shows NoDataLabel, while 15 shows BatteryValueLabel.
        var isLevelKnown = BatteryLevel > 0;

        BatteryValueLabel.IsVisible = isLevelKnown;
        NoDataLabel.IsVisible = !isLevelKnown;
    }
}
