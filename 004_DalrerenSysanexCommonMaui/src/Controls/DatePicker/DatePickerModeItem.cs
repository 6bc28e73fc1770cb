namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

/// <summary>
/// One entry of the mode segment: the localized label shown and the mode it selects.
/// </summary>
public class DatePickerModeItem
{
    public string Label { get; init; } = string.Empty;

    public DatePickerMode Value { get; init; }

    public override string ToString() => Label;
}
