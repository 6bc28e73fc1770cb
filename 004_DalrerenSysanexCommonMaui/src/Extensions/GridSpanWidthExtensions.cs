/*
 * XAML markup extension that returns the width of a span of grid columns, including the gutters
 * between them.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

[AcceptEmptyServiceProvider]
public class GridSpanWidthExtensions : IMarkupExtension
{
    public int ColumnCount { get; set; }
    
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        if (this.ColumnCount <= 0)
            return -1d;
        
        double columnWidth = BionicAppUtils.ColumnWidth;
        double gutterWidth = BionicAppUtils.GutterWidth;

        // A span of n columns has n - 1 gutters. With 3 columns of 80 and gutters of 16, the
        // result is 240 + 32 = 272.
        return this.ColumnCount * columnWidth +
                (this.ColumnCount - 1) * gutterWidth;
    }
}
