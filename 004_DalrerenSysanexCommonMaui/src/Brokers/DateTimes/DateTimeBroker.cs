/*
 * Supplies the current time as a UTC DateTimeOffset, read fresh on every call.
 */
using System;

namespace Dalreren.Sysanex.Common.Maui.Brokers.DateTimes;

internal class DateTimeBroker : IDateTimeBroker
{
    public DateTimeOffset GetCurrentDateTimeOffset()
    {
        return DateTimeOffset.UtcNow;
    }
}
