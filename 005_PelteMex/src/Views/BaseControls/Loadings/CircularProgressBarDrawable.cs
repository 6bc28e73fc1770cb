/*
 * Draws a progress ring for a percentage. Below 100 it draws a thin gray track, a thicker arc and
 * a dot at the arc's leading end. At 100 and above it draws one full ring in a success color. The
 * rounded percentage is centered inside in both cases. Draw recomputes every style field from
 * Progress on each call, so the owner only needs to set Progress and invalidate.
 */
using Microsoft.Maui.Graphics;
using Font = Microsoft.Maui.Graphics.Font;

namespace PelteMex.Views.BaseControls.Loadings;

public class CircularProgressBarDrawable : IDrawable
{
    private readonly Font BoldFont = new("OpenSans-Bold", FontWeights.Bold);

    public double Progress { get; set; }

    private int ProgressThickness;
    private Color ProgressColor;
    private int TrackThickness;
    private Color TrackColor;
    private int LabelFontSize;
    private Color LabelTextColor;
    private int ProgressEndCircleSize;

    /// <summary>
    /// Uses the primary color below 100 and the positive color at or above it; the arc, the full
    /// ring and the label all share that color.
    /// </summary>
    private void InitializeProperties()
    {
        Color progressDefaultColor = Progress < 100
            ? App.BionicDesignTokens.PrimaryColor 
            : App.BionicDesignTokens.Positive300Color;

        TrackThickness = 2;
        TrackColor = App.BionicDesignTokens.Gray200Color;

        ProgressThickness = 4;
        ProgressColor = progressDefaultColor;

        LabelFontSize = 24;
        LabelTextColor = progressDefaultColor;

        ProgressEndCircleSize = 12;
    }

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        InitializeProperties();

        canvas.FillColor = Colors.Red;
        
        float endCircleRadius = ProgressEndCircleSize;

        // Shrinks the diameter by the dot size so that the dot, centered on the ring, stays inside
        // the bounds; a 110 by 110 area gives a radius of (110 - 12) / 2 = 49.
        float circleRadius = (Math.Min(dirtyRect.Width, dirtyRect.Height) - endCircleRadius) / 2;
        float centerX = dirtyRect.Center.X;
        float centerY = dirtyRect.Center.Y;
        float circleX = centerX - circleRadius;
        float circleY = centerY - circleRadius;

        Rect boundsRectangle;
        if (Progress < 100.0)
        {
            // Outer Circle
            canvas.StrokeColor = TrackColor;
            canvas.StrokeSize = TrackThickness;
            canvas.DrawCircle(centerX, centerY, circleRadius);

            // Define the angle
            float startAngle = 90f;
            // Each percent is 3.6 degrees, so Progress 25 gives endAngle 0 and Progress 50 gives
            // -90.
            float endAngle = startAngle - (float)(Progress * 3.6);

            // Draw Arc
            canvas.StrokeColor = ProgressColor;
            canvas.StrokeSize = ProgressThickness;
            canvas.DrawArc(circleX, circleY, circleRadius * 2, circleRadius * 2, startAngle, endAngle, true, false);

            // Draw the circle at the end of the arc
            if (Progress > 0.0)
            {
                // The dot's angle is 180 minus Progress times 3.6, with sine giving x and cosine
                // giving y. Progress 0 puts the dot at the top, 25 at the right and 50 at the
                // bottom, since y grows downward.
                double angleInRadians = (startAngle + endAngle) * (Math.PI / 180.0);
                float circleCenterX = centerX + circleRadius * (float)Math.Sin(angleInRadians);
                float circleCenterY = centerY + circleRadius * (float)Math.Cos(angleInRadians);

                // Integer division of 12 by 2 gives a dot radius of 6.
                float EndCircleRadius = ProgressEndCircleSize / 2;

                canvas.FillColor = ProgressColor;                                   
                canvas.FillCircle(circleCenterX, circleCenterY, EndCircleRadius);
            }
        }
        else
        {
            // Outer Circle
            canvas.StrokeColor = ProgressColor;
            canvas.StrokeSize = ProgressThickness;
            canvas.DrawCircle(centerX, centerY, circleRadius);
        }

        // Draw the progress text
        canvas.Font = BoldFont;

        canvas.FontSize = LabelFontSize;
        canvas.FontColor = LabelTextColor;

        // Uses the ring's bounding square so the centered label sits in the middle of the ring.
        boundsRectangle = new(circleX, circleY, MathF.Ceiling(circleRadius * 2), MathF.Ceiling(circleRadius * 2));

        // Math.Round rounds halves to even by default, so 12.5 shows as 12%.
        canvas.DrawString(
            $"{Math.Round(Progress)}%", 
            boundsRectangle, 
            HorizontalAlignment.Center, 
            VerticalAlignment.Center);
    }
}
