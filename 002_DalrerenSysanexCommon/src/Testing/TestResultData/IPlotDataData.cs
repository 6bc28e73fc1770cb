/*
 * Plot time units expressed in milliseconds, and the kinds of plot.
 */
namespace Dalreren.Sysanex.Common.Testing.TestResultData;

public enum PlotUnit : long
{
    Milliseconds = 1,
    Seconds = Milliseconds * 1000,
    Minutes = Seconds * 60,
    Hours = Minutes * 60,
    Days = Hours * 24,
    Weeks = Days * 7,
    /// <summary>
    /// A month is fixed at 30 days, which is 2,592,000,000 ms. That exceeds the int range, so the
    /// enum uses long.
    /// </summary>
    Months = Days * 30
}

public enum PlotType
{
    Interval,
    Timestamp,
    XY
}
