/*
 * A reusable footer view that exposes back and next commands, their enabled flags and the next
 * button's label as bindable properties, so a hosting page can set or bind them from its view
 * model. Each CLR property only forwards to GetValue and SetValue on its registered
 * BindableProperty, so values from code and from bindings share one store.
 */
using System.Windows.Input;

namespace PelteMex.Views.Controls.Marginals;

public partial class NavigationFooterControl : ContentView
{
    /// <summary>
    /// No default value is given, so the back command stays null until a page sets or binds it.
    /// </summary>
    public static readonly BindableProperty BackCommandProperty =
        BindableProperty.Create(
            nameof(BackCommand),
            typeof(ICommand),
            typeof(NavigationFooterControl));

    public ICommand? BackCommand
    {
        get => (ICommand?)GetValue(BackCommandProperty);
        set => SetValue(BackCommandProperty, value);
    }

    public static readonly BindableProperty NextCommandProperty =
        BindableProperty.Create(
            nameof(NextCommand),
            typeof(ICommand),
            typeof(NavigationFooterControl));

    public ICommand? NextCommand
    {
        get => (ICommand?)GetValue(NextCommandProperty);
        set => SetValue(NextCommandProperty, value);
    }

    /// <summary>
    /// Defaults to true, so the back button starts enabled when nothing is bound.
    /// </summary>
    public static readonly BindableProperty BackButtonEnabledProperty =
        BindableProperty.Create(
            nameof(BackButtonEnabled),
            typeof(bool),
            typeof(NavigationFooterControl),
            defaultValue: true);

    public bool BackButtonEnabled
    {
        get => (bool)GetValue(BackButtonEnabledProperty);
        set => SetValue(BackButtonEnabledProperty, value);
    }

    /// <summary>
    /// Defaults to true, like the back flag.
    /// </summary>
    public static readonly BindableProperty NextButtonEnabledProperty =
        BindableProperty.Create(
            nameof(NextButtonEnabled),
            typeof(bool),
            typeof(NavigationFooterControl),
            defaultValue: true);

    public bool NextButtonEnabled
    {
        get => (bool)GetValue(NextButtonEnabledProperty);
        set => SetValue(NextButtonEnabledProperty, value);
    }

    /// <summary>
    /// Registered without a default, so the label is null unless a page supplies one.
    /// </summary>
    public static readonly BindableProperty NextButtonTextProperty =
        BindableProperty.Create(
            nameof(NextButtonText),
            typeof(string),
            typeof(NavigationFooterControl));

    public string? NextButtonText
    {
        get => (string?)GetValue(NextButtonTextProperty);
        set => SetValue(NextButtonTextProperty, value);
    }

    public NavigationFooterControl()
    {
        // Creates the elements declared in the XAML half of this partial class.
        this.InitializeComponent();
    }

}
