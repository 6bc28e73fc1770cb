using Dalreren.Sysanex.Common.Maui.Controls.InputContainers;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

/// <summary>
/// Read-only input that shows a date (short date of the current culture) under a floating label.
/// The calendar beside it picks the date; Focus marks this entry as the one being filled.
/// </summary>
public partial class DatePickerInputContainer : InputContainer
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(DatePickerInputContainer));

    public static readonly BindableProperty DateProperty =
        BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(DatePickerInputContainer));

    public string? LabelText
    {
        get => (string?)GetValue(LabelTextProperty);
        set => SetValue(LabelTextProperty, value);
    }

    public DateTime? Date
    {
        get => (DateTime?)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    public DatePickerInputContainer()
    {
        InitializeComponent();
    }
}
