/*
 * Value converter that shows the first string of a sequence of validation errors, and an empty
 * string for any other value; converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public class FirstValidationErrorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IEnumerable<string> _errors)
        {
            // For an empty sequence FirstOrDefault gives null, not an empty string.
            return _errors.FirstOrDefault();
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
