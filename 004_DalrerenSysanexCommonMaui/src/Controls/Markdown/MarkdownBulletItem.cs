/*
 * Bullet row for Markdown lists. It is a Grid with a fixed 16-unit column holding a "•" label and
 * a star column holding the text label, 8 units apart and indented 8 units. FormattedContent is a
 * bindable property whose change callback copies the value onto the text label.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public class MarkdownBulletItem : Grid
{
    public static readonly BindableProperty FormattedContentProperty =
        BindableProperty.Create(
            nameof(FormattedContent),
            typeof(FormattedString),
            typeof(MarkdownBulletItem),
            propertyChanged: (bindable, _, newValue) =>
            {
                if (bindable is MarkdownBulletItem item)
                {
                    // _contentLabel is assigned in the constructor, which runs before any setter
                    // or object initializer, so it is set here. A null value clears the text.
                    item._contentLabel.FormattedText = newValue as FormattedString;
                }
            });

    public FormattedString? FormattedContent
    {
        get => (FormattedString?)GetValue(FormattedContentProperty);
        set => SetValue(FormattedContentProperty, value);
    }

    private readonly MarkdownBodyLabel _contentLabel;

    public MarkdownBulletItem()
    {
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnSpacing = 8;
        Margin = new Thickness { Left = 8 }; // adds space before the bullet point

        var bullet = new MarkdownBodyLabel
        {
            Text = "•", VerticalOptions = LayoutOptions.Start,
        };

        _contentLabel = new MarkdownBodyLabel
        {
            VerticalOptions = LayoutOptions.Center,
            LineBreakMode = LineBreakMode.WordWrap,
        };

        this.Add(view: bullet, column: 0);
        this.Add(view: _contentLabel, column: 1);
    }
}
