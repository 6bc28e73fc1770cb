using Markdig;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public partial class MarkdownView
{
    /// <summary>
    /// GitHub-style alerts ("> [!WARNING]") parse to AlertBlock, which becomes a note.
    /// </summary>
    private static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder().UseAlertBlocks().Build();

    /// <summary>
    /// Replaces every child with the rendered top-level blocks of Markdown. Blocks that a blank
    /// line separates from the previous block get one more Spacing above them; unknown blocks are
    /// skipped.
    /// </summary>
    private void BuildContent()
    {
        Clear();
        var markdown = Markdown;
        if (string.IsNullOrWhiteSpace(markdown))
        {
            return;
        }

        var previousBlockEnd = -1;
        foreach (var block in Markdig.Markdown.Parse(markdown, Pipeline))
        {
            var view = RenderBlock(block);
            if (view is null)
            {
                continue;
            }

            if (Count > 0 && HasBlankLineSeparator(markdown, previousBlockEnd, block.Span.Start))
            {
                view.Margin = new Thickness(view.Margin.Left, view.Margin.Top + Spacing, view.Margin.Right, view.Margin.Bottom);
            }

            Add(view);
            previousBlockEnd = block.Span.End;
        }
    }
}
