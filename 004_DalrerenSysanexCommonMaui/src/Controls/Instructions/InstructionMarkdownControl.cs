/*
 * Turns a markdown string into a tree of MAUI views. Markdig parses the text with alert blocks and
 * its advanced extensions enabled, and each top-level block is mapped to a view and stacked in a
 * vertical layout. Headings and paragraphs become labels, a paragraph holding an image becomes a
 * rounded image, lists become grids with numbered badges or bullets, and alert blocks become note
 * controls. Inline content is either flattened to plain text or turned into styled spans. Styles
 * and shapes are looked up by key in the application resources each time the views are built.
 */
using Markdig;
using Markdig.Extensions.Alerts;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.Maui.Controls.Shapes;
using Dalreren.Sysanex.Common.Maui.Controls.Notes;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;
using System.Text;

namespace Dalreren.Sysanex.Common.Maui.Controls.Instructions;

/// <summary>
/// A control that displays markdown-formatted instructional text.
/// Supports headings, paragraphs, and ordered/unordered lists.
/// </summary>
public class InstructionMarkdownControl : ContentView
{
    /// <summary>
    /// Any change to the value rebuilds the whole view tree through BuildContent, so bindings can
    /// swap the text at any time.
    /// </summary>
    public static readonly BindableProperty MarkdownProperty =
        BindableProperty.Create(
            nameof(Markdown),
            typeof(string),
            typeof(InstructionMarkdownControl),
            propertyChanged: (bindable, _, _) =>
                (bindable as InstructionMarkdownControl)?.BuildContent());

    public string Markdown
    {
        get => (string)GetValue(MarkdownProperty);
        set => SetValue(MarkdownProperty, value);
    }

    public InstructionMarkdownControl()
    {
        // At construction Markdown is still unset, so this installs an empty padded container
        // until a value arrives.
        BuildContent();
    }

    private void BuildContent()
    {
        // The pipeline is rebuilt on every call. UseAlertBlocks is what makes quoted blocks such
        // as "> [!WARNING]" arrive as AlertBlock instead of a plain quote.
        MarkdownPipeline pipeline = new MarkdownPipelineBuilder()
            .UseAlertBlocks()
            .UseAdvancedExtensions()
            .Build();

        VerticalStackLayout container = new VerticalStackLayout { Spacing = 24, Margin = 24 };

        // Null, empty or whitespace-only text skips parsing and leaves the container empty, which
        // still replaces any earlier content.
        if (!string.IsNullOrWhiteSpace(Markdown))
        {
            ContainerBlock document = Markdig.Markdown.Parse(Markdown, pipeline);

            // Only top-level blocks are visited here; nesting is handled inside RenderList.
            foreach (Block block in document)
            {
                View? view = RenderView(block);
                if (view is not null)
                    container.Add(view);
            }
        }

        // Assigning Content replaces the previous tree wholesale rather than patching it.
        Content = container;
    }

    /// <summary>
    /// Block types without a case, such as code blocks, quotes or thematic breaks, map to null and
    /// are dropped by the caller.
    /// </summary>
    private static View? RenderView(Markdig.Syntax.Block block) =>
        block switch
        {
            HeadingBlock header => RenderHeading(header),
            ParagraphBlock paragraph => RenderParagraph(paragraph),
            ListBlock listBlock => RenderList(listBlock),
            AlertBlock alert => RenderAlert(alert),
            _ => null
        };

    /// <summary>
    /// Every heading level gets the same font and style, and its inlines are flattened, so emphasis
    /// inside a heading loses its formatting.
    /// </summary>
    private static Label RenderHeading(HeadingBlock header)
    {
        return new Label
        {
            Text = ExtractInlineText(header.Inline),
            FontFamily = "GeologicaRegular",
            Style = GetLabelStyle("Body1Label")
        };
    }

    private static View? RenderParagraph(ParagraphBlock paragraph)
    {
        ContainerInline? inlines = paragraph.Inline;
        // The search covers all inlines, not just the first. If any image is found, the paragraph
        // renders as that image alone and its surrounding text is not shown.
        Inline? firstInline = inlines?.FirstOrDefault(static i => i is LinkInline { IsImage: true });
        if (firstInline is LinkInline imageLink)
            return RenderImage(imageLink);

        return new Label
        {
            FormattedText = RenderInlines(paragraph.Inline),
            Style = GetLabelStyle("Body2Label")
        };
    }

    private static VerticalStackLayout RenderList(ListBlock listBlock)
    {
        // Numbering comes from orderedIndex, which starts at 1 and rises once per item.
        VerticalStackLayout list = new VerticalStackLayout { Spacing = 0 };
        int orderedIndex = 1;
        List<ListItemBlock> items = listBlock.OfType<ListItemBlock>().ToList();
        int itemCount = items.Count;
        for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
        {
            ListItemBlock listItemBlock = items[itemIndex];
            VerticalStackLayout row = new VerticalStackLayout { Spacing = 16 };
            VerticalStackLayout content = new VerticalStackLayout { Spacing = 16 };

            ParagraphBlock? mainParagraph = null;
            List<Block> nestedBlocks = [];

            // The first paragraph of an item becomes its marker line. Every later block, including
            // further paragraphs, goes to nestedBlocks in source order.
            foreach (Block block in listItemBlock)
            {
                if (block is ParagraphBlock innerParagraph && mainParagraph is null)
                {
                    mainParagraph = innerParagraph;
                }
                else
                {
                    nestedBlocks.Add(block);
                }
            }

            // This width is the left indent for nested content, so it lines up past the 40-unit
            // numbered badge or the 24-unit bullet column.
            double markerWidth = listBlock.IsOrdered ? 40 : 24;

            // An item whose first block is not a paragraph gets no marker row; its blocks still
            // render as indented nested content.
            if (mainParagraph is not null)
            {
                if (listBlock.IsOrdered)
                {
                    Grid grid = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        ColumnSpacing = 16
                    };

                    // The badge is 32 units square on tablets and 24 elsewhere. If the
                    // CornerRadiusFullShape resource is missing, it falls back to a default
                    // RoundRectangle.
                    Border marker = new Border
                    {
                        BackgroundColor = ColorTokens.InformationDarkBackground,
                        HeightRequest = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 32 : 24,
                        WidthRequest = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 32 : 24,
                        StrokeThickness = 0,
                        StrokeShape = GetResource<RoundRectangle>("CornerRadiusFullShape")
                                      ?? new RoundRectangle(),
                        VerticalOptions = LayoutOptions.Start
                    };
                    marker.Content = new Label
                    {
                        Text = $"{orderedIndex}",
                        FontFamily = "GeologicaSemiBold",
                        TextColor = ColorTokens.TextBlue,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        Style = GetLabelStyle("Body2Label")
                    };

                    Label text = new Label
                    {
                        FormattedText = RenderInlines(mainParagraph.Inline),
                        Style = GetLabelStyle("Body2Label"),
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    };

                    grid.Add(marker, 0, 0);
                    grid.Add(text, 1, 0);
                    content.Add(grid);
                }
                else
                {
                    // Bullets use a fixed 16-unit marker column plus a 16-unit left margin instead
                    // of the auto-sized badge column.
                    Grid grid = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(16) },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        ColumnSpacing = 8,
                        Margin = new Thickness { Left = 16 }
                    };

                    Label marker = new Label
                    {
                        Text = "•",
                        FontFamily = "GeologicaLight",
                        Style = GetLabelStyle("Body2Label"),
                        VerticalOptions = LayoutOptions.Start
                    };

                    Label text = new Label
                    {
                        FormattedText = RenderInlines(mainParagraph.Inline),
                        Style = GetLabelStyle("Body2Label"),
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    };

                    grid.Add(marker, 0, 0);
                    grid.Add(text, 1, 0);
                    content.Add(grid);
                }
            }

            // Only nested lists and paragraphs produce views; any other nested block type leaves
            // view null and is skipped.
            foreach (Block nested in nestedBlocks)
            {
                View? view = null;

                if (nested is ListBlock nestedList)
                {
                    // Recursion handles deeper nesting. Each level restarts its own numbering at 1
                    // and adds its own indent.
                    VerticalStackLayout nestedView = RenderList(nestedList);
                    nestedView.Margin = new Thickness(markerWidth, 0, 0, 0);
                    view = nestedView;
                }
                else if (nested is ParagraphBlock paragraph)
                {
                    ContainerInline? paragraphInlines = paragraph.Inline;
                    Inline? firstInline = paragraphInlines?.FirstOrDefault(static i => i is LinkInline { IsImage: true });
                    if (firstInline is LinkInline imageLink)
                    {
                        view = RenderImage(imageLink);
                        view.Margin = new Thickness(markerWidth, 0, 0, 0);
                    }
                    else
                    {
                        view = new Label
                        {
                            FormattedText = RenderInlines(paragraph.Inline),
                            Style = GetLabelStyle("Body2Label"),
                            Margin = new Thickness(markerWidth, 0, 0, 0)
                        };
                    }
                }

                if (view is not null)
                    content.Add(view);
            }

            row.Add(content);
            list.Add(row);

            // Separators go only between ordered items. For example, a three-item numbered list
            // gets two dividers and none after the last item; bullet lists get none.
            if (listBlock.IsOrdered && itemIndex < itemCount - 1)
            {
                list.Add(new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = ColorTokens.BorderLight,
                    Margin = new Thickness(0, 16, 0, 16),
                    HorizontalOptions = LayoutOptions.Fill
                });
            }

            if (listBlock.IsOrdered)
                orderedIndex++;
        }
        return list;
    }

    private static Border RenderImage(LinkInline imageLink)
    {
        // Falls back to a default RoundRectangle when the CornerRadiusLgShape resource is absent
        // or has another type.
        RoundRectangle cr16 = GetResource<RoundRectangle>("CornerRadiusLgShape")
                              ?? new RoundRectangle();
        return new Border
        {
            StrokeThickness = 0,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill,
            StrokeShape = cr16,
            Content = new Image
            {
                Source = imageLink.Url,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill
            }
        };
    }

    private static BionicNote RenderAlert(AlertBlock alertBlock)
    {
        // The kind text is lowercased before matching. "warning" yields a warning note, "caution"
        // an error note, and unmatched kinds fall back to an information note.
        string kind = alertBlock.Kind.ToString().ToLowerInvariant();
        BionicNote note = kind switch
        {
            "NOTE" or "warning" => new BionicWarningNote(),
            "caution" => new BionicErrorNote(),
            _ => new BionicInformationNote()
        };

        StringBuilder text = new StringBuilder();
        // Only paragraphs inside the alert contribute text, each flattened to plain text; other
        // child blocks such as lists are skipped.
        foreach (Block block in alertBlock)
        {
            if (block is not ParagraphBlock p)
                continue;

            // A newline is placed between paragraphs only, so two paragraphs "A" and "B" become
            // "A", a line break, then "B", with no trailing break.
            if (text.Length > 0)
                text.AppendLine();

            text.Append(ExtractInlineText(p.Inline));
        }
        note.NoteContent.Add(new BionicNoteDescription { Text = text.ToString() });

        return note;
    }

    /// <summary>
    /// Only literal text, emphasis and link text, recursively, contribute; other inlines such as
    /// images or code add nothing.
    /// </summary>
    private static string ExtractInlineText(ContainerInline? inline)
    {
        StringBuilder sb = new StringBuilder();
        if (inline is null)
            return string.Empty;

        foreach (Inline leaf in inline)
        {
            if (leaf is LiteralInline literal)
            {
                // Content is a slice into a larger source string; empty or missing backing text is
                // skipped before slicing.
                if (string.IsNullOrEmpty(literal.Content.Text))
                    continue;

                // Only the slice's window is copied. For example, with source "Press **OK** now",
                // a slice with Start 8 and Length 2 appends "OK".
                sb.Append(literal.Content.Text.AsSpan(literal.Content.Start, literal.Content.Length));
            }
            else if (leaf is EmphasisInline emphasis)
            {
                // Emphasis and link children are walked recursively, so nested markup such as bold
                // inside a link still yields its literal text.
                sb.Append(ExtractInlineText(emphasis));
            }
            else if (leaf is LinkInline { IsImage: false } link)
            {
                sb.Append(ExtractInlineText(link));
            }
        }
        return sb.ToString();
    }

    private static FormattedString RenderInlines(ContainerInline? inlines)
    {
        FormattedString fs = new FormattedString();
        if (inlines == null) return fs;

        foreach (Inline inline in inlines)
        {
            switch (inline)
            {
                case LiteralInline lit:
                    // Inside the switch, continue moves on to the next inline of the loop rather
                    // than leaving the switch.
                    if (string.IsNullOrEmpty(lit.Content.Text))
                        continue;

                    fs.Spans.Add(new Span
                    {
                        Text = lit.Content.Text.Substring(lit.Content.Start, lit.Content.Length),
                        FontFamily = "GeologicaLight"
                    });
                    break;

                case EmphasisInline emphasis:
                    // Markdig counts delimiter characters, so a count of 2 means strong emphasis.
                    // Any other count, such as 1 for * or _, is rendered as italic.
                    if (emphasis.DelimiterCount == 2) // ** or __
                    {
                        fs.Spans.Add(new Span
                        {
                            Text = ExtractInlineText(emphasis),
                            FontFamily = "GeologicaSemiBold",
                            TextColor = ColorTokens.TextDark
                        });
                    }
                    else
                    {
                        fs.Spans.Add(new Span
                        {
                            Text = ExtractInlineText(emphasis),
                            FontFamily = "GeologicaLight",
                            FontAttributes = FontAttributes.Italic
                        });
                    }
                    break;

                case LinkInline { IsImage: false } link:
                    // Only the link text is shown, in the normal body font; the URL is not
                    // rendered and the span has no tap handling.
                    fs.Spans.Add(new Span
                    {
                        Text = ExtractInlineText(link),
                        FontFamily = "GeologicaLight"
                    });
                    break;

                // Hard and soft line breaks both become a newline span. Inlines without a case,
                // such as code spans or images, add nothing.
                case LineBreakInline:
                    fs.Spans.Add(new Span { Text = "\n" });
                    break;
            }
        }

        return fs;
    }

    private static Style? GetLabelStyle(string styleKey, string? tabletStyleKey = null)
    {
        // The tablet key is used only when one is passed and the device is a tablet; otherwise the
        // base key applies.
        string key = tabletStyleKey is not null && DeviceInfo.Idiom == DeviceIdiom.Tablet
            ? tabletStyleKey
            : styleKey;
        // Returns null when there is no current application, the key is missing, or the stored
        // value is not a Style, leaving the label with its default look.
        return Application.Current?.Resources.TryGetValue(key, out object? styleObj) == true
            ? styleObj as Style
            : null;
    }

    /// <summary>
    /// Returns null when there is no current application, the key is absent, or the value is not of
    /// type TResource; callers supply a fallback for that case.
    /// </summary>
    private static TResource? GetResource<TResource>(string key) where TResource : class =>
        Application.Current?.Resources.TryGetValue(key, out object? resourceValue) == true
            ? resourceValue as TResource
            : null;
}
