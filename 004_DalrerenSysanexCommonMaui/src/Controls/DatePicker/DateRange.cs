namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

/// <summary>
/// Immutable start and end pair for date-range filtering.
/// </summary>
public class DateRange
{
    /// <summary>
    /// Neither value is checked or ordered here. DatePickerSelection.Normalize puts the pair in
    /// order.
    /// </summary>
    public DateRange(DateTime? startDate, DateTime? endDate)
    {
        StartDate = startDate;
        EndDate = endDate;
    }

    public DateTime? StartDate { get; }

    public DateTime? EndDate { get; }
}
