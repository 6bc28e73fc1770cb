/*
 * Bindable title, description, button text and button command for an option card, each read and
 * written through a plain CLR wrapper over its BindableProperty. The constructor builds the card's
 * view through InitializeComponent, and the values reach that view only through these properties.
 */
using System.Windows.Input;

namespace PelteMex.Views.Controls.Steps;

public partial class CompletionOptionCardControl : ContentView
{
    /// <summary>
    /// The three text properties default to null and have no change callbacks or validation, so any
    /// value, null included, is stored as given.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(CompletionOptionCardControl), default(string));

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(nameof(Description), typeof(string), typeof(CompletionOptionCardControl), default(string));

    public static readonly BindableProperty ButtonTextProperty =
        BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(CompletionOptionCardControl), default(string));

    /// <summary>
    /// Run by the card's button; its CanExecute enables the button.
    /// </summary>
    public static readonly BindableProperty ButtonCommandProperty =
        BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(CompletionOptionCardControl));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string ButtonText
    {
        get => (string)GetValue(ButtonTextProperty);
        set => SetValue(ButtonTextProperty, value);
    }

    /// <summary>
    /// Null until a command is set, as its property is created without a default value.
    /// </summary>
    public ICommand ButtonCommand
    {
        get => (ICommand)GetValue(ButtonCommandProperty);
        set => SetValue(ButtonCommandProperty, value);
    }

    public CompletionOptionCardControl()
    {
        InitializeComponent();
    }
}
