/*
 * One-way binding converter that shows an enum value through its DisplayName extension member.
 */
using System.Globalization;
using Dalreren.Sysanex.Common.Maui.Extensions;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public sealed class EnumDisplayConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null or non-enum input returns UnsetValue, so the binding gets no value instead of text;
        // converting back also returns UnsetValue rather than throwing.
        if (value is not Enum e) return BindableProperty.UnsetValue;
        return e.DisplayName;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindableProperty.UnsetValue;
    }
}
