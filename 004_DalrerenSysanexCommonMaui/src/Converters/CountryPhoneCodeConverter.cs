/*
 * One-way binding converter that turns a country short code string into its phone code through
 * CountryHelper; converting back throws NotSupportedException.
 */
using CountryData.Standard;
using System.Globalization;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public class CountryPhoneCodeConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A new CountryHelper is built on every call, and any non-string value, null included,
        // yields null.
        return value is string shortCode ? new CountryHelper().GetPhoneCodeByCountryShortCode(shortCode) : null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
