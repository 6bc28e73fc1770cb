using Microsoft
.Maui
.Devices
;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Storage;


namespace Dalreren
.Sysanex
.Common
.Maui
.Utils
;
/// <summary>
/// Metrics are computed once, on first use of this class, so Margin, GutterWidth, ColumnWidth and
/// ContentWidth keep their launch values after rotation. Only PageWidth is read afresh.
/// </summary>
public static class BionicAppUtils
{
    // Margin of 24dp on both sides on large screens.
    private static readonly LayoutMetrics metrics = CalculateLayoutMetrics();

    /// <summary>
    /// Calculates the layout metrics based on the current device's width and density.
    /// </summary>
    /// <returns>A <see cref="LayoutMetrics"/> instance containing calculated margins, gutter widths, and column widths.</returns>
    static LayoutMetrics CalculateLayoutMetrics()
    {
        var pageWidth = DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density;
        // Every idiom other than Tablet, desktop included, takes the phone branch, even though
        // IsPhone is then false.
        if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
        {
            // Removes both 24 margins and seven 24 gutters, then splits the rest into eight
            // columns, and the result becomes ColumnWidth. A 1024-wide page gives (1024 - 48 -
            // 168) / 8 = 101.
            var gutterWidth = (pageWidth - 48 - 168) / 8;
            var contentWidth = pageWidth - 48 - 48 - 2 * gutterWidth;
            return new(
                Margin: 24,
                GutterWidth: 24,
                ColumnWidth: gutterWidth,
                ContentWidth: contentWidth
            );
        }
        else
        {
            // A 16 margin on each side means a 390-wide page gives 358.
            var contentWidth = pageWidth - 32;

            return new(
                Margin: 16,
                GutterWidth: 0,
                ColumnWidth: contentWidth,
                ContentWidth: contentWidth
            );
        }
    }

    /// <summary>
    /// A read-only record struct containing layout metrics for UI design.
    /// </summary>
    readonly record struct LayoutMetrics(
        double Margin,
        double GutterWidth,
        double ColumnWidth,
        double ContentWidth
    );

    /// <summary>
    /// Current page width in device-independent units.
    /// </summary>
    public static double PageWidth => DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density;


    //Current device is phone it return true.
    public static bool IsPhone => DeviceInfo.Idiom == DeviceIdiom.Phone;

    //This gets Margin value from metrics
    public static double Margin => metrics.Margin;

    //This gets GutterWidth from metrics
    public static double GutterWidth => metrics.GutterWidth;

    //This gets ColumnWidth from metrics
    public static double ColumnWidth => metrics.ColumnWidth;

    //This gets ContentWidth from metrics
    public static double ContentWidth => metrics.ContentWidth;
}
