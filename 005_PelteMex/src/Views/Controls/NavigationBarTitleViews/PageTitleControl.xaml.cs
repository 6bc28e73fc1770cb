namespace PelteMex.Views.Controls.NavigationBarTitleViews;

public partial class PageTitleControl : ContentView
{
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(PageTitleControl), default(string));

    /// <summary>
    /// Shown in the navigation bar, truncated at the end when it does not fit.
    /// </summary>
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public PageTitleControl()
    {
        InitializeComponent();
    }
}
