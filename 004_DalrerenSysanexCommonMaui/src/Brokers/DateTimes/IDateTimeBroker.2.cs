/*
 * Declares one call that reports the current date and time with its offset.
 */
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Brokers.DateTimes
{
    internal interface IDateTimeBroker
    {
        DateTimeOffset GetCurrentDateTimeOffset();
    }
}
