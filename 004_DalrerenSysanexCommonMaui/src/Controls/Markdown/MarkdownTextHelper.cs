/*
 * Turns Markdig inline trees into plain text or MAUI formatted spans. ExtractText flattens a
 * container to one string, recursing into emphasis. RenderInlines walks only the top level and
 * maps each inline to a styled span, using ExtractText to flatten emphasis contents. Both treat a
 * null container as empty.
 */
using System;
using System.Text;
using Markdig.Syntax.Inlines;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

internal static class MarkdownTextHelper
{
    /// <summary>
    /// Extracts the raw text from inline, including from nested inlines.
    /// </summary>
    public static string ExtractText(ContainerInline? inline)
    {
        if (inline is null)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();
        foreach (var child in inline)
        {
            switch (child)
            {
                case LiteralInline literal:
                    if (string.IsNullOrEmpty(literal.Content.Text))
                    {
                        continue;
                    }
                    // Literal content is a slice of a larger source string, so only the slice's
                    // Start and Length range is appended. Inline kinds not matched here, such as
                    // links or code spans, contribute no text.
                    sb.Append(literal.Content.Text.AsSpan(literal.Content.Start, literal.Content.Length));
                    break;
                case EmphasisInline emphasis:
                    sb.Append(ExtractText(emphasis));
                    break;
                case LineBreakInline:
                    // Soft and hard breaks are both LineBreakInline and each becomes one "\n".
                    sb.Append('\n');
                    break;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Renders Markdown document spans into inline MAUI span elements.
    /// </summary>
    public static FormattedString RenderInlines(ContainerInline? inlines)
    {
        var formattedString = new FormattedString();

        if (inlines is null)
        {
            return formattedString;
        }
        foreach (var inline in inlines)
        {
            switch (inline)
            {
                case LiteralInline literal:
                    if (string.IsNullOrEmpty(literal.Content.Text))
                    {
                        continue;
                    }

                    formattedString.Spans.Add(new MarkdownBodySpan
                    {
                        Text = literal.Content.Text.Substring(literal.Content.Start, literal.Content.Length),
                    });
                    break;

                case EmphasisInline emphasis:
                    {
                        // ** is DelimiterCount 2; * is DelimiterCount 1
                        if (emphasis.DelimiterCount == 2)
                        {
                            formattedString.Spans.Add(new MarkdownBoldSpan
                            {
                                Text = ExtractText(emphasis),
                            });
                        }
                        else if (emphasis.DelimiterCount == 1)
                        {
                            formattedString.Spans.Add(new MarkdownBodySpan
                            {
                                Text = ExtractText(emphasis),
                                FontAttributes = FontAttributes.Italic,
                            });
                        }
                        break;
                    }

                case LineBreakInline:
                    // The break is carried by a plain Span with no font or colour set.
                    formattedString.Spans.Add(new Span
                    {
                        Text = "\n",
                    });
                    break;
            }
        }

        return formattedString;
    }
}
