/*
 * Bindable title and subtitle strings for a header control, each wrapped by a plain CLR property;
 * the constructor builds the control's view through InitializeComponent.
 */
namespace PelteMex.Views.Controls.Marginals;

public partial class AuthenticationHeaderControl : ContentView
{
    /// <summary>
    /// Defaults to null, with no change callback or validation, so a null or empty title is stored
    /// as given.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(AuthenticationHeaderControl), default(string));

    /// <summary>
    /// Optional; the second line is hidden while it is null or empty.
    /// </summary>
    public static readonly BindableProperty SubtitleProperty =
        BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(AuthenticationHeaderControl), default(string));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    public AuthenticationHeaderControl()
    {
        InitializeComponent();
    }
}
