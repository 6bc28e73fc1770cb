// Stand-in for CommunityToolkit.Maui's StateContainer/StateView (CommunityToolkit.Maui.Layouts), SemanticOrderView (.Views) and the Markup helpers (.Markup).
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Layouts
{
    public static class StateView
    {
        public static readonly BindableProperty StateKeyProperty = BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);

        public static string? GetStateKey(BindableObject view) => (string?)view.GetValue(StateKeyProperty);

        public static void SetStateKey(BindableObject view, string? value) => view.SetValue(StateKeyProperty, value);
    }

    /// <summary>A layout's state views: setting CurrentState puts the view whose StateKey matches into the layout, in place of the previous one.</summary>
    public static class StateContainer
    {
        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<View>), typeof(StateContainer), null, defaultValueCreator: _ => new List<View>());
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null, propertyChanged: OnCurrentStateChanged);

        public static IList<View> GetStateViews(BindableObject layout) => (IList<View>)layout.GetValue(StateViewsProperty);

        public static void SetStateViews(BindableObject layout, IList<View> value) => layout.SetValue(StateViewsProperty, value);

        public static string? GetCurrentState(BindableObject layout) => (string?)layout.GetValue(CurrentStateProperty);

        public static void SetCurrentState(BindableObject layout, string? value) => layout.SetValue(CurrentStateProperty, value);

        static void OnCurrentStateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not Layout layout)
                return;
            var stateViews = GetStateViews(layout);
            foreach (var view in stateViews)
                layout.Children.Remove(view);
            if (stateViews.FirstOrDefault(view => StateView.GetStateKey(view) == (string?)newValue) is { } shown)
                layout.Children.Add(shown);
        }
    }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>Holds its content and the order in which screen readers visit the listed views (a platform concern; kept here).</summary>
    public class SemanticOrderView : ContentView
    {
        public static readonly BindableProperty ViewOrderProperty = BindableProperty.Create(nameof(ViewOrder), typeof(IEnumerable<View>), typeof(SemanticOrderView), Enumerable.Empty<View>());

        public IEnumerable<View> ViewOrder { get => (IEnumerable<View>)GetValue(ViewOrderProperty); set => SetValue(ViewOrderProperty, value); }
    }
}

namespace CommunityToolkit.Maui.Markup
{
    public static class GestureExtensions
    {
        /// <summary>Adds a tap recognizer that runs onTapped.</summary>
        public static T TapGesture<T>(this T element, Action onTapped) where T : IGestureRecognizers
        {
            element.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(onTapped) });
            return element;
        }
    }

    /// <summary>Imported with "using static" by the project, which uses none of its members.</summary>
    public static class GridRowsColumns { }
}
