/*
 * Paints a fully rounded track, then a bar whose width is Value percent of the track, anchored to
 * the right edge so it grows leftward.
 */
using System;
using Microsoft.Maui.Graphics;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.LinearGauges;

public class BionicLinearGaugeDrawable : IDrawable
{
    public float Value { get; set; }

    public Color BackgroundColor { get; set; } = ColorTokens.BrandBackgroundLight2;
    public Color BarColor { get; set; } = ColorTokens.InformationDark;

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        var radius = dirtyRect.Height / 2;
        canvas.FillColor = BackgroundColor;
        canvas.FillRoundedRectangle(dirtyRect, radius);

        // Values outside 0–100 are clamped, so 150 fills the track and -5 gives a zero-width bar.
        // For example, Value 25 on a 200-wide rect gives a 50-wide bar that starts at Right minus
        // 50.
        var percentage = Math.Clamp(Value, 0, 100) / 100f;
        var barWidth = dirtyRect.Width * percentage;
        var barX = dirtyRect.Right - barWidth;
        var barRect = new RectF(barX, dirtyRect.Y, barWidth, dirtyRect.Height);

        canvas.FillColor = BarColor;
        canvas.FillRoundedRectangle(barRect, radius);
    }
}
