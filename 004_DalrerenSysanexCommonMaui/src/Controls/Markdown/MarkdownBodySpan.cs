/*
 * Span preset for plain Markdown text: light Geologica font, TextDark colour, and a size that
 * tracks the FontSizeBody2 dynamic resource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public class MarkdownBodySpan : Span
{
    public MarkdownBodySpan()
    {
        FontFamily = "GeologicaLight";
        this.SetDynamicResource(FontSizeProperty, "FontSizeBody2");
        TextColor = ColorTokens.TextDark;
    }
}
