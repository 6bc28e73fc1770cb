/*
 * Code-behind for a XAML-defined loading view. It exposes two-way Text and IsLoading bindable
 * properties for the markup to bind to, and its constructor only loads that markup.
 */
namespace PelteMex.Views.BaseControls.Loadings;

public partial class LoadingIndicatorControl : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(LoadingIndicatorControl), null, BindingMode.TwoWay, null, null, null);
    public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(LoadingIndicatorControl), null, BindingMode.TwoWay, null, null, null);

    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public bool IsLoading
    {
        get { return (bool)GetValue(IsLoadingProperty); }
        set { SetValue(IsLoadingProperty, value); }
    }

    public LoadingIndicatorControl()
    {
        // Builds the children declared in XAML, which must exist before any of them is used.
        InitializeComponent();
    }
}
