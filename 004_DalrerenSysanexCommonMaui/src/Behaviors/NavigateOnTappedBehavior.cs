/*
 * Turns a route string into Shell navigation when a View is tapped or a MenuItem or ToolbarItem is
 * clicked. Setting the OnClickRoute attached property runs OnClickRouteChanged. That method first
 * removes any tap recognizer or Clicked handler stored earlier in the two private attached
 * properties. Then, for a non-blank route, it creates a new handler and stores it so the next
 * change can undo it. Every handler navigates through NavigateAsync to Shell.Current.GoToAsync.
 */
namespace Dalreren.Sysanex.Common.Maui.Behaviors;

public static class NavigateOnTappedBehavior
{
    public static readonly BindableProperty OnClickRouteProperty =
        BindableProperty.CreateAttached(
            "OnClickRoute",
            typeof(string),
            typeof(NavigateOnTappedBehavior),
            default(string),
            propertyChanged: OnClickRouteChanged);

    /// <summary>
    /// Remembers the exact recognizer this class added to a View, so a later route change removes
    /// only that instance and leaves the view's other recognizers in place.
    /// </summary>
    private static readonly BindableProperty TapRecognizerProperty =
        BindableProperty.CreateAttached(
            "TapRecognizer",
            typeof(TapGestureRecognizer),
            typeof(NavigateOnTappedBehavior),
            default(TapGestureRecognizer));

    /// <summary>
    /// Remembers the subscribed Clicked delegate; unsubscribing with -= needs this same delegate
    /// instance, because a new lambda would not match.
    /// </summary>
    private static readonly BindableProperty MenuItemHandlerProperty =
        BindableProperty.CreateAttached(
            "MenuItemHandler",
            typeof(EventHandler),
            typeof(NavigateOnTappedBehavior),
            default(EventHandler));

    public static string? GetOnClickRoute(BindableObject obj)
        => (string?)obj.GetValue(OnClickRouteProperty);

    public static void SetOnClickRoute(BindableObject obj, string? value)
        => obj.SetValue(OnClickRouteProperty, value);

    private static TapGestureRecognizer? GetTapRecognizer(BindableObject obj)
        => (TapGestureRecognizer?)obj.GetValue(TapRecognizerProperty);

    private static void SetTapRecognizer(BindableObject obj, TapGestureRecognizer? value)
        => obj.SetValue(TapRecognizerProperty, value);

    private static EventHandler? GetMenuItemHandler(BindableObject obj)
        => (EventHandler?)obj.GetValue(MenuItemHandlerProperty);

    private static void SetMenuItemHandler(BindableObject obj, EventHandler? value)
        => obj.SetValue(MenuItemHandlerProperty, value);

    /// <summary>
    /// Called fire-and-forget from the handlers below. It returns without navigating when the route
    /// is null, empty or whitespace, or when Shell.Current is null.
    /// </summary>
    private static async void NavigateAsync(string route)
    {
        if (string.IsNullOrWhiteSpace(route))
            return;

        if (Shell.Current is not null)
            await Shell.Current.GoToAsync(route);
    }

    private static void OnClickRouteChanged(
        BindableObject bindable,
        object? oldValue,
        object? newValue)
    {
        // A value that is not a string becomes null, so the method only detaches the old handler
        // and attaches nothing.
        string? route = newValue as string;

        // Detach old
        if (bindable is View oldView)
        {
            var oldTapRecognizer = GetTapRecognizer(oldView);
            if (oldTapRecognizer is not null)
            {
                oldView.GestureRecognizers.Remove(oldTapRecognizer);
                SetTapRecognizer(oldView, null);
            }
        }

        if (bindable is MenuItem oldMenuItem)
        {
            var oldHandler = GetMenuItemHandler(oldMenuItem);
            if (oldHandler is not null)
            {
                oldMenuItem.Clicked -= oldHandler;
                SetMenuItemHandler(oldMenuItem, null);
            }
        }

        // A cleared or blank route leaves the element with no handler. For example, changing
        // OnClickRoute from "//home" to "  " removes the old recognizer and adds no new one.
        if (string.IsNullOrWhiteSpace(route))
            return;

        // Attach new
        if (bindable is View view)
        {
            // Each change builds a new recognizer whose command captures this route value, so the
            // stored instance always matches the current route.
            var recognizer = new TapGestureRecognizer
            {
                Command = new Command(() => NavigateAsync(route!))
            };

            view.GestureRecognizers.Add(recognizer);
            SetTapRecognizer(view, recognizer);
            return;
        }

        if (bindable is MenuItem menuItem)
        {
            EventHandler handler = (s, e) => NavigateAsync(route!);
            menuItem.Clicked += handler;
            SetMenuItemHandler(menuItem, handler);
            return;
        }

        if (bindable is ToolbarItem toolbarItem)
        {
            EventHandler handler = (s, e) => NavigateAsync(route!);
            toolbarItem.Clicked += handler;
            SetMenuItemHandler(toolbarItem, handler);
            return;
        }
    }
}
