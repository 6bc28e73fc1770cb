/*
 * One-way converter that reduces a sequence of validation messages to the first one for display.
 */
using System.Globalization;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public class FirstValidationErrorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // An empty sequence gives null through FirstOrDefault, while null or a non-sequence value
        // gives an empty string.
        return value is IEnumerable<string> str ? str.FirstOrDefault() : string.Empty;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
