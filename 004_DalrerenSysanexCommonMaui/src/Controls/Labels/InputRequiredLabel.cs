using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Labels;

/// <summary>
/// Input placeholder label for a required field: the text followed by a red asterisk. The text
/// span takes the label's colour, so the input visual states still apply to it.
/// </summary>
public class InputRequiredLabel : InputLabel
{
    public static new readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(InputRequiredLabel), null,
            propertyChanged: (bindable, _, _) => ((InputRequiredLabel)bindable).BuildText());

    public new string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public InputRequiredLabel()
    {
        BuildText();
    }

    private void BuildText()
    {
        FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = Text ?? string.Empty },
                new Span { Text = " *", TextColor = ColorTokens.NegativeDark }
            }
        };
    }
}
