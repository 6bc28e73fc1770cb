/*
 * Renders parsed Markdig blocks as MAUI views stacked 8 units apart. RenderBlock sends headings,
 * paragraphs, lists and alerts to their builders and returns null for any other block. Lists
 * recurse: each item's first paragraph becomes a bullet row, and its later lists and paragraphs
 * are indented below it. HasBlankLineSeparator checks the source text between two block positions
 * for a blank line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Markdig.Extensions.Alerts;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Controls.Notes;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public partial class MarkdownView : VerticalStackLayout
{
    /// <summary>
    /// Matches a line ending, optional spaces or tabs, then another line ending, which is one blank
    /// line. Both LF and CRLF are accepted.
    /// </summary>
    private static readonly Regex BlankLineSeparatorRegex = new(@"\r?\n[ \t]*\r?\n", RegexOptions.Compiled);

    public static readonly BindableProperty MarkdownProperty =
        BindableProperty.Create(
            propertyName: nameof(Markdown),
            returnType: typeof(string),
            declaringType: typeof(MarkdownView),
            defaultValue: default(string),
            propertyChanged: (bindable, _, _) => (bindable as MarkdownView)?.BuildContent());

    public string? Markdown
    {
        get => (string?)GetValue(MarkdownProperty);
        set => SetValue(MarkdownProperty, value);
    }

    public MarkdownView()
    {
        Spacing = 8;
        // BuildContent also runs here, before any Markdown value has been set.
        BuildContent();
    }

    /// <summary>
    /// Renders a markdown block structure to a MAUI view.
    /// This only handles top-level blocks.
    /// </summary>
    /// <returns>Null if the element is not a block element we know how to render.</returns>
    private static View? RenderBlock(Block block)
    {
        return block switch
        {
            HeadingBlock header => RenderHeading(header),
            ParagraphBlock paragraph => RenderParagraph(paragraph),
            ListBlock list => RenderList(list),
            AlertBlock alert => MarkdownAlert.Create(alert),
            _ => null,
        };
    }

    /// <summary>
    /// Builds a markdown header block into a heading label.
    /// </summary>
    private static MarkdownHeadingLabel RenderHeading(HeadingBlock header)
    {
        return new MarkdownHeadingLabel
        {
            Text = MarkdownTextHelper.ExtractText(header.Inline),
        };
    }

    private static View RenderParagraph(ParagraphBlock paragraph)
    {
        // Searches every inline for an image link, not just the first inline. If one exists, the
        // paragraph becomes a MarkdownImage of that link's Url, converted to an ImageSource by
        // MAUI's implicit string conversion, and the paragraph's other inlines are not shown.
        var firstInline = paragraph.Inline?.FirstOrDefault(i => i is LinkInline { IsImage: true });
        if (firstInline is LinkInline image)
        {
            return new MarkdownImage
            {
                Source = image.Url,
            };
        }
        var label = new MarkdownBodyLabel
        {
            FormattedText = MarkdownTextHelper.RenderInlines(paragraph.Inline),
        };
        return label;
    }

    /// <summary>
    /// Renders a markdown list into bullet items.
    /// Nested lists and further paragraphs are rendered as indented items below the parent row.
    /// </summary>
    private static VerticalStackLayout RenderList(ListBlock listBlock)
    {
        var root = new VerticalStackLayout
        {
            Spacing = 0,
        };

        var items = listBlock.OfType<ListItemBlock>().ToList();
        foreach (var item in items)
        {
            var itemContainer = new VerticalStackLayout
            {
                Spacing = 16,
            };

            var contentRow = new VerticalStackLayout
            {
                Spacing = 16,
            };

            ParagraphBlock? firstParagraph = null;
            var additionalBlocks = new List<Block>();

            // The first ParagraphBlock becomes the bullet row. Every other block goes below it,
            // including any block that comes before that paragraph.
            foreach (var block in item)
            {
                if (block is ParagraphBlock paragraph && firstParagraph == null)
                {
                    firstParagraph = paragraph;
                }
                else
                {
                    additionalBlocks.Add(block);
                }
            }

            // An item with no paragraph gets no bullet row, only its extra blocks.
            if (firstParagraph is not null)
            {
                contentRow.Add(new MarkdownBulletItem
                {
                    FormattedContent = MarkdownTextHelper.RenderInlines(firstParagraph.Inline),
                });
            }

            foreach (var block in additionalBlocks)
            {
                // Nested lists recurse. Block kinds other than lists and paragraphs are skipped.
                var child = block switch
                {
                    ListBlock childList => RenderList(childList),
                    ParagraphBlock childParagraph => RenderParagraph(childParagraph),
                    _ => null,
                };

                if (child is null)
                {
                    continue;
                }

                child.Margin = new Thickness(24, 0, 0, 0);
                contentRow.Add(child);
            }

            itemContainer.Add(contentRow);
            root.Add(itemContainer);
        }

        return root;
    }

    /// <summary>
    /// Reports whether the text strictly between the previous block's end and the current block's
    /// start holds a blank line. A negative previous end or adjacent positions give false. Example:
    /// in "A\n\nB", end 0 and start 3 give the separator "\n\n", which matches; in "A\nB", start 2
    /// gives "\n" and false.
    /// </summary>
    private static bool HasBlankLineSeparator(string markdown, int previousBlockEnd, int currentBlockStart)
    {
        if (previousBlockEnd < 0 || currentBlockStart <= previousBlockEnd + 1)
        {
            return false;
        }

        // Clamping keeps both indices inside the string, so positions past its end give an empty
        // separator rather than an exception.
        var separatorStart = Math.Clamp(previousBlockEnd + 1, 0, markdown.Length);
        var separatorEnd = Math.Clamp(currentBlockStart, separatorStart, markdown.Length);
        var separatorLength = separatorEnd - separatorStart;

        if (separatorLength <= 0)
        {
            return false;
        }

        var separator = markdown.Substring(separatorStart, separatorLength);

        return BlankLineSeparatorRegex.IsMatch(separator);
    }
}
