using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

public static class SearchBarExtensions
{
    public static readonly BindableProperty IconColorProperty = BindableProperty.CreateAttached(
        "IconColor", typeof(Color), typeof(SearchBarExtensions),
        Colors.Transparent, propertyChanged: OnIconColorChanged);

    public static Color GetIconColor(BindableObject view) => (Color)view.GetValue(IconColorProperty);
    public static void SetIconColor(BindableObject view, Color value) => view.SetValue(IconColorProperty, value);

    private static void OnIconColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not SearchBar sb) return;

        if (sb.Handler is SearchBarHandler handler)
        {
            ApplyColorToHandler(handler, (Color)newValue);
            return;
        }

        EventHandler? handlerChanged = null;
        handlerChanged = (s, e) =>
        {
            if (sb.Handler is SearchBarHandler h)
            {
                ApplyColorToHandler(h, (Color)newValue);
                sb.HandlerChanged -= handlerChanged;
            }
        };
        sb.HandlerChanged += handlerChanged;
    }

    // This is the core logic to reach the internal UITextField/EditText
    private static void ApplyColorToHandler(ISearchBarHandler handler, Color color)
    {
#if ANDROID
        if (handler.PlatformView is Android.Widget.SearchView searchView)
        {
            // Change the X (Clear) and Magnifying Glass
            var icon = searchView.FindViewById<Android.Widget.ImageView>(Android.Resource.Id.Icon);
            icon?.SetColorFilter(color.ToPlatform());

            var closeBtn = searchView.FindViewById<Android.Widget.ImageView>(Resource.Id.search_close_btn);
            closeBtn?.SetColorFilter(color.ToPlatform());
            
            var search_close_btn = searchView.FindViewById<Android.Widget.ImageView>(Android.Resource.Id.search_button);
            search_close_btn?.SetColorFilter(color.ToPlatform());
        }
#elif IOS
        // On iOS, we access the internal search text field
        if (handler.PlatformView is UIKit.UISearchBar searchBar)
        {
            if (searchBar.FindDescendantView<UIKit.UITextField>() is { } textField)
            {
                textField.SetClearButtonColor(color);
                textField.SetLeftViewColor(color);
            }
        }
#endif
    }
}
