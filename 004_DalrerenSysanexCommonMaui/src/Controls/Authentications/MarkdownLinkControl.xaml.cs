/*
 * Renders a Markdown string as one label in which links become tappable spans. A change to
 * MarkdownText, Command or CommandParameter runs UpdateContent, which parses the text with Markdig
 * and rebuilds the label's FormattedText from scratch. Only link and literal inlines inside
 * top-level paragraphs produce spans, and other inline kinds add nothing. Every link span gets the
 * same Command and CommandParameter, so taps on different links invoke the command with the same
 * parameter.
 */
using Markdig;
using System;
using System.Linq;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.Authentications;

public partial class MarkdownLinkControl : ContentView
{
    /// <summary>
    /// Defaults to null, which UpdateContent treats as empty and so hides the label.
    /// </summary>
    public static readonly BindableProperty MarkdownTextProperty =
        BindableProperty.Create(
            nameof(MarkdownText),
            typeof(string),
            typeof(MarkdownLinkControl),
            defaultValue: default(string),
            propertyChanged: UpdateContent);

    /// <summary>
    /// The command and its parameter are copied into each link's tap recognizer when spans are
    /// built, so changing either must trigger a rebuild.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(MarkdownLinkControl),
            propertyChanged: UpdateContent);

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(MarkdownLinkControl),
            propertyChanged: UpdateContent);

    public string MarkdownText
    {
        get => (string)GetValue(MarkdownTextProperty);
        set => SetValue(MarkdownTextProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public MarkdownLinkControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Shared callback for all three properties. It reads current values from the control, not
    /// newValue, so whichever property is set last sees all three.
    /// </summary>
    private static void UpdateContent(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not MarkdownLinkControl control)
            return;

        var text = control.MarkdownText;

        // Null or whitespace text hides the label and clears old spans so no earlier links linger.
        if (string.IsNullOrWhiteSpace(text))
        {
            control.LinkLabel.IsVisible = false;
            control.LinkLabel.FormattedText = null;
            return;
        }

        var pipeline = new MarkdownPipelineBuilder()
            .UseAdvancedExtensions()
            .Build();

        var doc = Markdig.Markdown.Parse(text, pipeline);

        var formatted = new FormattedString();

        // Enumerating the document yields only its direct children, so headings and paragraphs
        // nested in lists or quotes give no spans; paragraphs are joined with no separator.
        foreach (var block in doc.OfType<Markdig.Syntax.ParagraphBlock>())
        {
            // A paragraph without inlines falls back to an empty container, making this loop a
            // no-op.
            foreach (var inline in block.Inline ?? new Markdig.Syntax.Inlines.ContainerInline())
            {
                // For [terms](url) the span shows "terms" from the first child only; the URL is
                // not used, since a tap runs Command instead.
                if (inline is Markdig.Syntax.Inlines.LinkInline link)
                {
                    var span = new Span
                    {
                        Text = link.FirstChild?.ToString() ?? string.Empty,
                        Style = Application.Current?.Resources["Body1Span"] as Style,
                        FontFamily = "GeologicaSemiBold",
                        TextColor = Application.Current?.Resources["ButtonsLinks"] as Color,
                    };
                    // Captures the command and parameter as they are now.
                    span.GestureRecognizers.Add(new TapGestureRecognizer { Command = control.Command, CommandParameter = control.CommandParameter });
                    formatted.Spans.Add(span);
                }
                else if (inline is Markdig.Syntax.Inlines.LiteralInline literal)
                {
                    formatted.Spans.Add(new Span
                    {
                        Text = literal.Content.Text.AsSpan(literal.Content.Start, literal.Content.Length).ToString(),
                        Style = Application.Current?.Resources["Body1Span"] as Style,
                    });
                }
            }
        }

        // Assigned after all spans are built, then the label is shown.
        control.LinkLabel.FormattedText = formatted;
        control.LinkLabel.IsVisible = true;
    }
}
