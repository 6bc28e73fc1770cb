/*
 * Paints a circular progress ring with a centred percentage label onto a MAUI canvas, reading only
 * the public Progress value. Each Draw call first refreshes its style fields, then draws either a
 * track circle plus partial arc and end dot below 100, or a single closed ring at 100.
 */
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Progress;

public class BionicCircularProgressBarDrawable : IDrawable
{
	public double Progress { get; set; } = default;

	private readonly Microsoft.Maui.Graphics.Font BoldFont = new("Geologica-SemiBold.ttf#Geologica SemiBold");

	private int ProgressThickness;
	private Color ProgressColor;
	private int TrackThickness;
	private Color TrackColor;
	private int LabelFontSize;
	private Color LabelTextColor;
	private int ProgressEndCircleSize;

	/// <summary>
	/// Runs at the start of every Draw, so the colour follows the current Progress: the highlight
	/// colour below 100 and the positive colour at 100 and above.
	/// </summary>
	private void InitializeProperties()
	{
		var progressColor = Progress < 100
			? ColorTokens.BorderHighlight
			: ColorTokens.PositiveDark;

		TrackThickness = 2;
		TrackColor = ColorTokens.BackgroundDark2;

		ProgressThickness = 4;
		ProgressColor = progressColor;
		
		LabelFontSize = 24;
		LabelTextColor = progressColor;
		
		ProgressEndCircleSize = 12;
	}

	public void Draw(ICanvas canvas, RectF dirtyRect)
	{
		InitializeProperties();

		var progressEndCircleSize = ProgressEndCircleSize;
		// Subtracts the end-dot size so the dot stays inside the bounds; a 110 by 110 rect gives
		// radius (110 - 12) / 2 = 49.
		var radius = (Math.Min(dirtyRect.Width, dirtyRect.Height) - progressEndCircleSize) / 2;
		var center = dirtyRect.Center;

		var x = center.X - radius;
		var y = center.Y - radius;

		if (Progress < 100)
		{
			canvas.StrokeColor = TrackColor;
			canvas.StrokeSize = TrackThickness;
			canvas.DrawCircle(center.X, center.Y, radius);

			var startAngle = 90f;
			// Passed to DrawArc as its end angle, so at Progress 25 the arc runs from 90 to 90 -
			// 90 = 0.
			var sweepAngle = startAngle - (float)(Progress * 3.6);

			canvas.StrokeColor = ProgressColor;
			canvas.StrokeSize = ProgressThickness;
			canvas.DrawArc(x, y, radius * 2, radius * 2, startAngle, sweepAngle, true, false);

			if (Progress > 0)
			{
				// Places the dot at 180 - 3.6 × Progress degrees; at 25 that is 90°, so sin gives
				// 1 and cos gives 0 and the dot sits at center.X + radius, center.Y.
				var endAngleRad = (startAngle + sweepAngle) * (Math.PI / 180); 
				var endCircleX = center.X + radius * (float)Math.Sin(endAngleRad); 
				var endCircleY = center.Y + radius * (float)Math.Cos(endAngleRad); 
				var endCircleRadius = ProgressEndCircleSize / 2;
				
				canvas.FillColor = ProgressColor;
				canvas.FillCircle(endCircleX, endCircleY, endCircleRadius);
			}
		}

		else
		{
			canvas.StrokeColor = ProgressColor;
			canvas.StrokeSize = ProgressThickness;
			canvas.DrawCircle(center.X, center.Y, radius);	
		}	


		canvas.Font = BoldFont;
		canvas.FontSize = LabelFontSize;
		canvas.FontColor = LabelTextColor;

		var textBounds = new Rect(x, y, System.MathF.Ceiling(radius * 2), System.MathF.Ceiling(radius * 2));
		// The label rounds the value, so 42.6 shows as 43%, centred in the ring's bounding square.
		canvas.DrawString($"{Math.Round(Progress)}%", textBounds, HorizontalAlignment.Center, VerticalAlignment.Center);
	}
}
