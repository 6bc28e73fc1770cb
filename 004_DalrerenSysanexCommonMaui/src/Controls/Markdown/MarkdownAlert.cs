/*
 * Builds a note control from a Markdig alert block. The alert kind picks the note class. Each
 * paragraph child of the alert then becomes, in order, a description entry in NoteContent; other
 * child block kinds are not rendered. When the first paragraph opens with bold text, that text
 * becomes a title, and ExtractRemainingInlineText supplies the description from what follows it.
 */
using System;
using System.Linq;
using Markdig.Extensions.Alerts;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Controls.Notes;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

internal static class MarkdownAlert
{
    public static BionicNote Create(AlertBlock alertBlock)
    {
        // Kind is compared case-insensitively. "important" and "warning" give a warning note and
        // "caution" gives an error note. Any other kind, including an unrecognised one, gives an
        // information note.
        var kind = alertBlock.Kind.ToString();
        BionicNote note;
        if (string.Equals(kind, "important", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(kind, "warning", StringComparison.OrdinalIgnoreCase))
        {
            note = new BionicWarningNote();
        }
        else if (string.Equals(kind, "caution", StringComparison.OrdinalIgnoreCase))
        {
            note = new BionicErrorNote();
        }
        else
        {
            note = new BionicInformationNote();
        }

        var paragraphs = alertBlock.OfType<ParagraphBlock>().ToList();
        for (int i = 0; i < paragraphs.Count; i++)
        {
            var paragraph = paragraphs[i];

            if (i == 0)
            {
                var firstInline = paragraph.Inline?.FirstOrDefault();
                // Only a bold run (DelimiterCount 2) at the very start counts as a title. Italic
                // or plain leading text sends the whole paragraph to a single description.
                if (firstInline is EmphasisInline { DelimiterCount: 2 } strongEmphasisInline)
                {
                    // Title (bold)
                    note.NoteContent.Add(new BionicNoteTitle
                    {
                        Text = TrimTrailingNewLines(MarkdownTextHelper.ExtractText(strongEmphasisInline))
                    });

                    // Rest of inlines after the strong emphasis
                    var remaining = ExtractRemainingInlineText(paragraph.Inline!);
                    // Example: "**Heads up**", a soft line break, then "Keep going" gives title
                    // "Heads up" and remaining "\nKeep going", which is trimmed to "Keep going". A
                    // title with nothing after it adds no description.
                    if (!string.IsNullOrWhiteSpace(remaining))
                    {
                        note.NoteContent.Add(new BionicNoteDescription
                        {
                            Text = TrimLeadingNewLines(remaining)
                        });
                    }
                }
                else
                {
                    note.NoteContent.Add(new BionicNoteDescription
                    {
                        Text = TrimLeadingNewLines(MarkdownTextHelper.ExtractText(paragraph.Inline))
                    });
                }
            }
            else
            {
                note.NoteContent.Add(new BionicNoteDescription
                {
                    Text = TrimLeadingNewLines(MarkdownTextHelper.ExtractText(paragraph.Inline))
                });
            }
        }

        return note;
    }

    /// <summary>
    /// Flattens the inlines after the first, with the same rules as MarkdownTextHelper.ExtractText.
    /// The first item is always skipped, so this is only correct when that item is the title.
    /// </summary>
    private static string ExtractRemainingInlineText(Markdig.Syntax.Inlines.ContainerInline inline)
    {
        if (inline is null)
        {
            return string.Empty;
        }

        var sb = new System.Text.StringBuilder();
        bool first = true;
        foreach (var item in inline)
        {
            if (first)
            {
                first = false;
                continue; // skip strong
            }

            switch (item)
            {
                case LiteralInline literal:
                    if (string.IsNullOrEmpty(literal.Content.Text))
                    {
                        continue;
                    }
                    sb.Append(literal.Content.Text.AsSpan(literal.Content.Start, literal.Content.Length));
                    break;
                case EmphasisInline emphasis:
                    sb.Append(MarkdownTextHelper.ExtractText(emphasis));
                    break;
                case LineBreakInline:
                    sb.Append('\n');
                    break;
            }
        }
        return sb.ToString();
    }

    private static string TrimTrailingNewLines(string text) => text.TrimEnd('\r', '\n');

    /// <summary>
    /// Only CR and LF are removed, so a space after the title stays at the start of the
    /// description.
    /// </summary>
    private static string TrimLeadingNewLines(string text) => text.TrimStart('\r', '\n');
}
