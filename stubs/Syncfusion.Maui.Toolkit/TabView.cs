// Stand-in for Syncfusion.Maui.Toolkit's SfTabView and SfTabItem (package not served here): a bar of
// tab headers (each SfTabItem is its header label, in the "Selected" or "Normal" visual state, with
// an indicator under the selected one) and the selected item's Content shown beside the bar.
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Toolkit.TabView;

public enum TabWidthMode { Default, SizeToContent }
public enum TabBarPlacement { Top, Bottom }
public enum TabHeaderAlignment { Start, Center, End }
public enum TabIndicatorPlacement { Top, Bottom }
public enum IndicatorWidthMode { Fit, Stretch }

public class SfTabItem : Label
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(SfTabItem),
        propertyChanged: (b, _, n) => ((SfTabItem)b).Text = n as string);
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem));

    public string? Header { get => (string?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

public class SfTabView : Grid
{
    /// <summary>
    /// Changing the selection here only restyles the headers and swaps the shown content, and no
    /// selection event is raised, whereas Syncfusion's SfTabView raises SelectionChanged when the
    /// selected tab changes.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((SfTabView)b).Select());
    public static readonly BindableProperty TabBarPlacementProperty = BindableProperty.Create(nameof(TabBarPlacement), typeof(TabBarPlacement), typeof(SfTabView), TabBarPlacement.Top,
        propertyChanged: (b, _, _) => ((SfTabView)b).PlaceBar());
    public static readonly BindableProperty TabHeaderAlignmentProperty = BindableProperty.Create(nameof(TabHeaderAlignment), typeof(TabHeaderAlignment), typeof(SfTabView), TabHeaderAlignment.Start,
        propertyChanged: (b, _, n) => ((SfTabView)b).headers.HorizontalOptions = (TabHeaderAlignment)n switch { TabHeaderAlignment.Center => LayoutOptions.Center, TabHeaderAlignment.End => LayoutOptions.End, _ => LayoutOptions.Start });
    public static readonly BindableProperty TabBarBackgroundProperty = BindableProperty.Create(nameof(TabBarBackground), typeof(Brush), typeof(SfTabView),
        propertyChanged: (b, _, n) => ((SfTabView)b).bar.Background = n as Brush);
    public static readonly BindableProperty IndicatorPlacementProperty = BindableProperty.Create(nameof(IndicatorPlacement), typeof(TabIndicatorPlacement), typeof(SfTabView), TabIndicatorPlacement.Bottom, propertyChanged: Rebuild);
    public static readonly BindableProperty IndicatorBackgroundProperty = BindableProperty.Create(nameof(IndicatorBackground), typeof(Brush), typeof(SfTabView), new SolidColorBrush(Colors.SteelBlue), propertyChanged: Rebuild);
    public static readonly BindableProperty IndicatorCornerRadiusProperty = BindableProperty.Create(nameof(IndicatorCornerRadius), typeof(double), typeof(SfTabView), 0d, propertyChanged: Rebuild);
    public static readonly BindableProperty IndicatorWidthModeProperty = BindableProperty.Create(nameof(IndicatorWidthMode), typeof(IndicatorWidthMode), typeof(SfTabView), IndicatorWidthMode.Fit, propertyChanged: Rebuild);
    public static readonly BindableProperty TabWidthModeProperty = BindableProperty.Create(nameof(TabWidthMode), typeof(TabWidthMode), typeof(SfTabView), TabWidthMode.Default);
    public static readonly BindableProperty EnableVirtualizationProperty = BindableProperty.Create(nameof(EnableVirtualization), typeof(bool), typeof(SfTabView), false);

    private readonly ContentView bar = new();
    /// <summary>
    /// The headers sit in a plain stack with no scrolling, so tabs that do not fit the bar cannot
    /// be scrolled into view, unlike Syncfusion's tab bar, which scrolls them.
    /// </summary>
    private readonly HorizontalStackLayout headers = new() { Spacing = 8 };
    private readonly ContentView body = new();

    public SfTabView()
    {
        RowDefinitions = [new(GridLength.Auto), new(GridLength.Star)];
        bar.Content = headers;
        Add(bar);
        Add(body);
        PlaceBar();
        Items.CollectionChanged += (_, _) => Rebuild(this, null!, null!);
    }

    public ObservableCollection<SfTabItem> Items { get; } = [];
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public TabBarPlacement TabBarPlacement { get => (TabBarPlacement)GetValue(TabBarPlacementProperty); set => SetValue(TabBarPlacementProperty, value); }
    public TabHeaderAlignment TabHeaderAlignment { get => (TabHeaderAlignment)GetValue(TabHeaderAlignmentProperty); set => SetValue(TabHeaderAlignmentProperty, value); }
    public Brush? TabBarBackground { get => (Brush?)GetValue(TabBarBackgroundProperty); set => SetValue(TabBarBackgroundProperty, value); }
    public TabIndicatorPlacement IndicatorPlacement { get => (TabIndicatorPlacement)GetValue(IndicatorPlacementProperty); set => SetValue(IndicatorPlacementProperty, value); }
    public Brush? IndicatorBackground { get => (Brush?)GetValue(IndicatorBackgroundProperty); set => SetValue(IndicatorBackgroundProperty, value); }
    public double IndicatorCornerRadius { get => (double)GetValue(IndicatorCornerRadiusProperty); set => SetValue(IndicatorCornerRadiusProperty, value); }
    /// <summary>Fit: the indicator is as wide as the header text; Stretch: as wide as the tab.</summary>
    public IndicatorWidthMode IndicatorWidthMode { get => (IndicatorWidthMode)GetValue(IndicatorWidthModeProperty); set => SetValue(IndicatorWidthModeProperty, value); }
    /// <summary>Kept for the caller; each tab is as wide as its header (SizeToContent).</summary>
    public TabWidthMode TabWidthMode { get => (TabWidthMode)GetValue(TabWidthModeProperty); set => SetValue(TabWidthModeProperty, value); }
    /// <summary>Kept for the caller; only the selected item's content is ever in the view.</summary>
    public bool EnableVirtualization { get => (bool)GetValue(EnableVirtualizationProperty); set => SetValue(EnableVirtualizationProperty, value); }

    private void PlaceBar()
    {
        var bottom = TabBarPlacement == TabBarPlacement.Bottom;
        RowDefinitions[0].Height = bottom ? GridLength.Star : GridLength.Auto;
        RowDefinitions[1].Height = bottom ? GridLength.Auto : GridLength.Star;
        SetRow((IView)bar, bottom ? 1 : 0);
        SetRow((IView)body, bottom ? 0 : 1);
    }

    private static void Rebuild(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (SfTabView)bindable;
        foreach (var tab in view.headers.Cast<VerticalStackLayout>()) tab.Clear();
        view.headers.Clear();
        for (var i = 0; i < view.Items.Count; i++)
        {
            var item = view.Items[i];
            var index = i;
            item.HorizontalOptions = LayoutOptions.Center;
            item.GestureRecognizers.Clear();
            item.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => view.SelectedIndex = index) });
            var indicator = new Border
            {
                HeightRequest = 3,
                StrokeThickness = 0,
                Background = view.IndicatorBackground,
                StrokeShape = new RoundRectangle { CornerRadius = view.IndicatorCornerRadius },
                HorizontalOptions = view.IndicatorWidthMode == IndicatorWidthMode.Fit ? LayoutOptions.Center : LayoutOptions.Fill,
            };
            indicator.SetBinding(WidthRequestProperty, new Binding(nameof(Width), source: item));
            var tab = new VerticalStackLayout { Spacing = 4, Padding = new Thickness(8, 4) };
            if (view.IndicatorPlacement == TabIndicatorPlacement.Top) { tab.Add(indicator); tab.Add(item); }
            else { tab.Add(item); tab.Add(indicator); }
            view.headers.Add(tab);
        }
        view.Select();
    }

    private void Select()
    {
        for (var i = 0; i < Items.Count; i++)
        {
            var selected = i == SelectedIndex;
            VisualStateManager.GoToState(Items[i], selected ? "Selected" : "Normal");
            if (Items[i].Parent is VerticalStackLayout tab)
                foreach (var indicator in tab.OfType<Border>()) indicator.Opacity = selected ? 1 : 0;
        }
        body.Content = SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex].Content : null;
    }
}
