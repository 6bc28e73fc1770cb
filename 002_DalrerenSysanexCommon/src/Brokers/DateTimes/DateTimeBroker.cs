/*
 * Supplies the current moment as a UTC DateTimeOffset behind an interface.
 */
namespace Dalreren.Sysanex.Common.Brokers.DateTimes
{
    internal class DateTimeBroker : IDateTimeBroker
    {
        public DateTimeOffset GetCurrentDateTimeOffset() =>
            DateTimeOffset.UtcNow;
    }
}
