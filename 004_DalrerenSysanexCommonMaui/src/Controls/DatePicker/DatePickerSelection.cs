using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

/// <summary>
/// Holds the current date picker selection, including the active mode.
/// </summary>
public sealed partial class DatePickerSelection : ObservableObject
{
    /// <summary>
    /// Gets or sets the active selection mode.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCompareApplied), nameof(ShowCompareSummary))]
    public partial DatePickerMode Mode { get; set; }

    /// <summary>
    /// Gets or sets the selected single date value.
    /// </summary>
    [ObservableProperty]
    public partial DateTime? SelectedDate { get; set; }

    /// <summary>
    /// Gets or sets the selected date range.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCompareApplied), nameof(ShowCompareSummary), nameof(CompareStartDate), nameof(CompareEndDate))]
    public partial DateRange? SelectedDates { get; set; }

    /// <summary>
    /// Determines whether compare summary content should be displayed.
    /// </summary>
    public bool ShowCompareSummary => IsCompareApplied;

    /// <summary>
    /// Gets a value indicating whether a complete date range is selected in compare mode.
    /// </summary>
    public bool IsCompareApplied => Mode == DatePickerMode.DateRange && SelectedDates is { StartDate: not null, EndDate: not null };

    /// <summary>
    /// Gets the selected compare start date when available.
    /// </summary>
    public DateTime? CompareStartDate => SelectedDates?.StartDate;

    /// <summary>
    /// Gets the selected compare end date when available.
    /// </summary>
    public DateTime? CompareEndDate => SelectedDates?.EndDate;

    /// <summary>
    /// Gets the normalized filter generated from the current selection.
    /// </summary>
    public DateFilterResult Filter =>
        Mode switch
        {
            DatePickerMode.SingleDate when SelectedDate.HasValue => new SingleDateFilter(SelectedDate.Value),
            DatePickerMode.DateRange when SelectedDates is { StartDate: { } startDate, EndDate: { } endDate } =>
                new CompareDatesFilter(startDate, endDate),
            _ => new NoFilter()
        };

    /// <summary>
    /// Copies state from another selection instance.
    /// </summary>
    /// <param name="other">The source selection.</param>
    public void CopyFrom(DatePickerSelection other)
    {
        // Normalize runs only after all three values are copied, so it sees the copied Mode when
        // deciding which value to clear.
        Mode = other.Mode;
        SelectedDate = other.SelectedDate;
        // Builds a separate DateRange so this selection does not hold the same instance as the
        // source.
        SelectedDates = other.SelectedDates is null
            ? null
            : new DateRange(other.SelectedDates.StartDate, other.SelectedDates.EndDate);
        // Only CopyFrom normalizes. Values assigned through the property setters keep their time
        // of day and order.
        Normalize();
    }

    private void Normalize()
    {
        switch (Mode)
        {
            case DatePickerMode.SingleDate:
                SelectedDate = SelectedDate?.Date;
                SelectedDates = null;
                break;
            // A range missing either end does not match this case, so it is left as is and
            // SelectedDate is kept. For example, start on day 5 at 14:00 and end on day 2 becomes
            // day 2 to day 5, both at midnight.
            case DatePickerMode.DateRange when SelectedDates is { StartDate: { } start, EndDate: { } end }:
                var orderedStart = start <= end ? start : end;
                var orderedEnd = start <= end ? end : start;
                SelectedDates = new DateRange(orderedStart.Date, orderedEnd.Date);
                SelectedDate = null;
                break;
        }
    }

    /// <summary>
    /// Resets the selection state to default.
    /// </summary>
    public void Reset()
    {
        SelectedDate = null;
        SelectedDates = null;
        // With both values cleared, Filter yields NoFilter in either mode.
        Mode = DatePickerMode.SingleDate;
    }
}
