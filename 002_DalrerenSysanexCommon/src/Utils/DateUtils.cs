using System.Globalization;

namespace Dalreren.Sysanex.Common.Utils;

/// <summary>
/// Conversions between DateTime and device epoch times (seconds or milliseconds since 1970-01-01).
/// </summary>
public static class DateUtils
{
    private static readonly DateTime Epoc = new(1970, 1, 1, 0, 0, 0);

    public static DateTime DateTimeFromEpocSec(double seconds) => Epoc.AddSeconds(seconds);

    public static DateTime DateTimeFromEpocMs(double milliseconds) => Epoc.AddMilliseconds(milliseconds);

    public static double DateTimeToEpocSec(DateTime dateTime) => (dateTime - Epoc).TotalSeconds;

    public static double DateTimeToEpocMs(DateTime dateTime) => (dateTime - Epoc).TotalMilliseconds;

    public static string ToStringMs(this DateTime dateTime) =>
        dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
}
