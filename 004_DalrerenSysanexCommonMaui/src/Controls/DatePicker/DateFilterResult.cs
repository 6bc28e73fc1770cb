/*
 * Records describing a date filter choice: none, a single date, or a start and end date.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

public abstract record DateFilterResult;
public record NoFilter() : DateFilterResult;
public record SingleDateFilter(DateTime Date) : DateFilterResult;
public record CompareDatesFilter(DateTime StartDate, DateTime EndDate) : DateFilterResult;
