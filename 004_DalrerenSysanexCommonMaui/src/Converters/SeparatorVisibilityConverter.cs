/*
 * Decides whether a separator shows after an item: true for every item except the last one in the
 * list passed as the converter parameter.
 */
using System.Collections;
using System.Globalization;


namespace Dalreren.Sysanex.Common.Maui.Converters;

public class SeparatorVisibilityConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null)
            return false;

        // The list comes from a CollectionView's ItemsSource, a layout's BindableLayout source or
        // a raw IList; a source that is not an IList gives null.
        var items =
            parameter switch
            {
                CollectionView cv => cv.ItemsSource as IList,
                Layout layout => BindableLayout.GetItemsSource(layout) as IList,
                IList list => list,
                _ => null
            };

        if (items == null || items.Count == 0)
            return false;

        var lastItem = items[items.Count - 1];

        // Equals compares by value, so with items [a, b, c], b yields true and c false; an item
        // equal to the last one also hides its separator.
        return !Equals(value, lastItem);
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
