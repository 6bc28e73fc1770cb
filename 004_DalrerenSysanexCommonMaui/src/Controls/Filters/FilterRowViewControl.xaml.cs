namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

/// <summary>
/// One row of the filter sheet: the option's title and a checkbox. A tap anywhere on the row
/// toggles IsChecked, which is TwoWay so the bound filter item follows.
/// </summary>
public partial class FilterRowViewControl : ContentView
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(FilterRowViewControl), string.Empty);

    public static readonly BindableProperty IsCheckedProperty =
        BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(FilterRowViewControl), false, BindingMode.TwoWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public FilterRowViewControl()
    {
        InitializeComponent();
    }

    private void OnRowTapped(object? sender, TappedEventArgs e)
    {
        if (IsEnabled)
            IsChecked = !IsChecked;
    }
}
