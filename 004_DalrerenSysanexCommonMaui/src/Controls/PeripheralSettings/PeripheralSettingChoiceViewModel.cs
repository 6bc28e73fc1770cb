/*
 * Represents one selectable option of a peripheral setting, with a fixed label, description and
 * numeric value plus a selection flag that bindings can observe.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public sealed class PeripheralSettingChoiceViewModel : ObservableObject
{
    private bool isSelected;

    public PeripheralSettingChoiceViewModel(
        string label,
        string description,
        double value)
    {
        Label = label;
        Description = description;
        Value = value;
    }

    public string Label { get; }

    public string Description { get; }

    public double Value { get; }

    public bool IsSelected
    {
        get => isSelected;
        // SetProperty raises PropertyChanged only when the flag actually changes value.
        set => SetProperty(ref isSelected, value);
    }
}
