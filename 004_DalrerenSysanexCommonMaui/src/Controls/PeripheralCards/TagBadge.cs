using Dalreren.Sysanex.Common.Maui.Controls.Tags;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// The small side tag of a peripheral card (e.g. Right, Left, LKD1). It is a small
/// <see cref="BionicTagControl"/> on the information background and is hidden while Text is empty.
/// </summary>
public class TagBadge : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(TagBadge),
            propertyChanged: (bindable, _, _) => ((TagBadge)bindable).UpdateText());

    private readonly BionicTagControl _tag = new() { TagSize = BionicTagSizeEnum.Small };

    public TagBadge()
    {
        VerticalOptions = LayoutOptions.Center;
        if (Application.Current?.Resources.TryGetValue("InformationBackground", out var fill) == true)
        {
            _tag.Fill = fill switch { Brush brush => brush, Color color => new SolidColorBrush(color), _ => null! };
        }
        Content = _tag;
        UpdateText();
    }

    public string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    private void UpdateText()
    {
        _tag.Text = Text ?? string.Empty;
        IsVisible = !string.IsNullOrEmpty(Text);
    }
}
