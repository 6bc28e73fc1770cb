/*
 * Supplies the current UTC time as a DateTimeOffset through IDateTimeBroker.
 */
using System;

namespace Dalreren.Sysanex.Common.Maui.Brokers.DateTimes
{
    internal class DateTimeBroker : IDateTimeBroker
    {
        public DateTimeOffset GetCurrentDateTimeOffset() =>
            DateTimeOffset.UtcNow;
    }
}
