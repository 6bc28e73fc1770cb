/*
 * Lets the user pick a date range with two taps on a calendar and mirrors it into the bindable
 * SelectedDates property. A two-state machine decides whether a tap starts a range or completes
 * it. A reentrancy flag keeps the control's own writes from bouncing back through the
 * property-changed callback into the calendar. ResetSelection returns the state machine to its
 * start and clears the bound value.
 */
using Syncfusion.Maui.Toolkit.Calendar;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

public partial class CompareDatesFilterControl : ContentView
{
    /// <summary>
    /// Binds two-way by default, so completed tap selections flow back to the binding source.
    /// </summary>
    public static readonly BindableProperty SelectedDatesProperty =
        BindableProperty.Create(nameof(SelectedDates), typeof(DateRange), typeof(CompareDatesFilterControl),
            null, BindingMode.TwoWay, propertyChanged: OnSelectedDatesChanged);

    public DateRange? SelectedDates
    {
        get => (DateRange)GetValue(SelectedDatesProperty);
        set => SetValue(SelectedDatesProperty, value);
    }

    private enum SelectionState { WaitingForFirstDate, WaitingForSecondDate }

    private SelectionState _state = SelectionState.WaitingForFirstDate;
    private DateTime? _firstSelectedDate;
    private bool _isUpdatingInternally;

    public CompareDatesFilterControl()
    {
        InitializeComponent();
    }

    private static void OnSelectedDatesChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not CompareDatesFilterControl control) return;
        // Writes made by UpdateSelectedDates or ResetSelection have already set the calendar, so
        // they are skipped here.
        if (control._isUpdatingInternally) return;

        if (newValue is DateRange dateRange)
        {
            control.MultiDatePicker.SelectedDateRange = new CalendarDateRange(dateRange.StartDate, dateRange.EndDate);
        }
        else
        {
            // Null shows a one-day span starting at the current UTC time instead of clearing the
            // calendar.
            control.MultiDatePicker.SelectedDateRange = new CalendarDateRange(DateTime.UtcNow, DateTime.UtcNow.AddDays(1));
        }
    }

    private void MultiDatePicker_Tapped(object? sender, CalendarTappedEventArgs e)
    {
        if (_isUpdatingInternally) return;

        // Drops the time of day, so range ends and comparisons use whole days.
        var tappedDate = e.Date.Date;

        switch (_state)
        {
            case SelectionState.WaitingForFirstDate:
                _firstSelectedDate = tappedDate;
                // The first tap publishes an open range with a null end.
                UpdateSelectedDates(tappedDate, null);
                FirstDateEntry.Focus();
                _state = SelectionState.WaitingForSecondDate;
                break;

            case SelectionState.WaitingForSecondDate:
                // Only the first-tap branch enters this state, and it always stores a date first.
                var start = _firstSelectedDate!.Value;
                var end = tappedDate;

                // Swaps the dates so start never follows end: a tap on the 10th followed by one on
                // the 3rd yields the 3rd to the 10th.
                if (end < start)
                {
                    (start, end) = (end, start);
                }

                UpdateSelectedDates(start, end);
                SecondDateEntry.Focus();
                _state = SelectionState.WaitingForFirstDate;
                _firstSelectedDate = null;
                break;
        }
    }

    private void UpdateSelectedDates(DateTime startDate, DateTime? endDate)
    {
        // The flag covers both assignments because setting SelectedDates raises
        // OnSelectedDatesChanged, which would otherwise overwrite the calendar.
        _isUpdatingInternally = true;

        SelectedDates = new DateRange(startDate, endDate);
        MultiDatePicker.SelectedDateRange = new CalendarDateRange(startDate, endDate);

        _isUpdatingInternally = false;
    }

    public void ResetSelection()
    {
        _state = SelectionState.WaitingForFirstDate;
        _firstSelectedDate = null;

        FirstDateEntry.Unfocus();
        SecondDateEntry.Unfocus();

        _isUpdatingInternally = true;

        SelectedDates = null;
        MultiDatePicker.SelectedDateRange = new CalendarDateRange(DateTime.UtcNow, DateTime.UtcNow.AddDays(1));

        _isUpdatingInternally = false;
    }
}
