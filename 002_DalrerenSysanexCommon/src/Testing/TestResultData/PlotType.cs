/*
 * How plot data is laid out: by interval, by timestamp, or as XY pairs.
 */
namespace Dalreren.Sysanex.Common.Testing.TestResultData;

public enum PlotType
{
    Interval      = 0,
    Timestamp     = 1,
    XY            = 2
}
