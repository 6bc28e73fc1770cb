/*
 * Each time unit's value is its length in milliseconds. Months assumes 30 days, giving
 * 2,592,000,000, which exceeds the int range, hence the long backing.
 */
namespace Dalreren.Sysanex.Common.Testing.TestResultData;

public enum PlotUnit : long
{
    Milliseconds  = 1L,
    Seconds       = 1000L,
    Minutes       = 1000L * 60,
    Hours         = 1000L * 60 * 60,
    Days          = 1000L * 60 * 60 * 24,
    Weeks         = 1000L * 60 * 60 * 24 * 7,
    Months        = 1000L * 60 * 60 * 24 * 30,
}
