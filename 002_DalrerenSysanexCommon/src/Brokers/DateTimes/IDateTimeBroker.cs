/*
 * Internal abstraction that returns the current time as a DateTimeOffset.
 */
namespace Dalreren.Sysanex.Common.Brokers.DateTimes;

interface IDateTimeBroker
{
    DateTimeOffset GetCurrentDateTimeOffset();
}
