/*
 * Chooses whether a date picker selects one date or a date range.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker
{
    public enum DatePickerMode
    {
        SingleDate,
        DateRange
    }
}
