/*
 * Two bindable properties for the warning banner, its background colour and the kind of text in
 * its message, each with a plain wrapper over GetValue and SetValue.
 */
namespace PelteMex.Views.BaseControls.Banners;

public partial class WarningBannerControl
{
    /// <summary>
    /// Null keeps the template's default Negative100 background.
    /// </summary>
    public static readonly BindableProperty BorderBackgroundColorProperty = BindableProperty.Create(nameof(BorderBackgroundColor), typeof(Color), typeof(WarningBannerControl));
    /// <summary>
    /// Defaults to TextType.Text, MAUI's plain-text mode rather than Html.
    /// </summary>
    public static readonly BindableProperty MessageTextTypeProperty = BindableProperty.Create(nameof(MessageTextType), typeof(TextType), typeof(WarningBannerControl), TextType.Text);

    /// <summary>
    /// Returns null while unset, since its property is created without a default.
    /// </summary>
    public Color BorderBackgroundColor
    {
        get => (Color)GetValue(BorderBackgroundColorProperty);
        set => SetValue(BorderBackgroundColorProperty, value);
    }

    public TextType MessageTextType
    {
        get => (TextType)GetValue(MessageTextTypeProperty);
        set => SetValue(MessageTextTypeProperty, value);
    }
}
