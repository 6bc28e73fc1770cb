/*
 * Hosts a date entry with a two-way bindable nullable Date; a calendar tap moves focus to
 * DateEntry, and ResetFocus takes it away again.
 */
using Syncfusion.Maui.Toolkit.Calendar;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

public partial class DateFilterControl : ContentView
{
    /// <summary>
    /// The default value creator runs per instance, so an unset Date reads as the current time
    /// rather than the null default argument.
    /// </summary>
    public static readonly BindableProperty DateProperty =
        BindableProperty.Create(
            nameof(Date),
            typeof(DateTime?),
            typeof(DateFilterControl),
            null,
            BindingMode.TwoWay,
            null,
            null,
            null,
            null,
            defaultValueCreator: bindable => DateTime.Now);

    public DateTime? Date
    {
        get => (DateTime?)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    public DateFilterControl()
    {
        InitializeComponent();
    }

#pragma warning disable IDE0060 // Remove unused parameter
    private void SingleDatePicker_Tapped(object sender, CalendarTappedEventArgs e)
    {
        DateEntry.Focus();
    }
#pragma warning restore IDE0060 // Remove unused parameter

    public void ResetFocus() { DateEntry.Unfocus(); }
}
