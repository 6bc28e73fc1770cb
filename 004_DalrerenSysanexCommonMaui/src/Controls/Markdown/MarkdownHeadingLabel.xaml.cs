/*
 * Heading label code-behind whose styling comes from XAML loaded by InitializeComponent.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.Markdown;

public partial class MarkdownHeadingLabel : Label
{
    public MarkdownHeadingLabel()
    {
        InitializeComponent();
    }
}
