/*
 * Puts reading the current time behind an interface, returning a DateTimeOffset.
 */
namespace Dalreren.Sysanex.Common.Brokers.DateTimes;

internal interface IDateTimeBroker
{
    DateTimeOffset GetCurrentDateTimeOffset();
}
