/*
 * Span preset for bold Markdown text: the same as the body span except for the semibold Geologica
 * font, with its size tracking FontSizeBody2.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public class MarkdownBoldSpan : Span
{
    public MarkdownBoldSpan()
    {
        FontFamily = "GeologicaSemiBold";
        this.SetDynamicResource(FontSizeProperty, "FontSizeBody2");
        TextColor = ColorTokens.TextDark;
    }
}
