/*
 * Internal interface that returns the current date and time as a DateTimeOffset.
 */
namespace Dalreren.Sysanex.Common.Maui.Brokers.DateTimes
{
    internal interface IDateTimeBroker
    {
        public DateTimeOffset GetCurrentDateTimeOffset();
    }
}
