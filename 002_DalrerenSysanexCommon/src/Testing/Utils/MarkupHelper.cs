using Markdig;

namespace Dalreren.Sysanex.Common.Testing.Utils;

/// <summary>
/// Turns test markup (Markdown, with inline HTML allowed) into XHTML that XElement can parse.
/// </summary>
public static class MarkupHelper
{
    private static readonly MarkdownPipeline pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().Build();

    public static string ConvertToXHtml(string markup)
    {
        var html = Markdown.ToHtml(markup ?? "", pipeline);
        // XML knows only its own five entities, so the non-breaking space is written as a number.
        return html.Replace("&nbsp;", "&#160;").Replace("<br>", "<br />").Replace("<hr>", "<hr />");
    }
}
