namespace Dalreren.Sysanex.Common.Maui.Utils;

/// <summary>
/// SVG markup (not file names) for SvgImageControl.Source. The battery icons are 24x24: an outline
/// with a terminal cap and one bar per charged quarter, coloured like the background token the
/// BatteryIndicatorControl pairs them with.
/// </summary>
public static class SysaNexSvgIcons
{
    public static readonly string BatteryFull = Battery(4, "#00A385");
    public static readonly string Battery75 = Battery(3, "#00A385");
    public static readonly string Battery50 = Battery(2, "#CC8900");
    public static readonly string Battery25 = Battery(1, "#CC0000");
    public static readonly string BatteryNone = Battery(0, "#BFBFBF");

    private static string Battery(int bars, string color)
    {
        var fill = string.Concat(Enumerable.Range(0, bars)
            .Select(i => $"<rect x=\"{4 + i * 4}\" y=\"9\" width=\"3\" height=\"6\" rx=\"0.5\" fill=\"{color}\"/>"));

        return "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\">" +
               $"<rect x=\"2\" y=\"7\" width=\"18\" height=\"10\" rx=\"2\" fill=\"none\" stroke=\"{color}\" stroke-width=\"1.5\"/>" +
               $"<rect x=\"20.5\" y=\"10\" width=\"2\" height=\"4\" rx=\"0.5\" fill=\"{color}\"/>" +
               fill + "</svg>";
    }
}
