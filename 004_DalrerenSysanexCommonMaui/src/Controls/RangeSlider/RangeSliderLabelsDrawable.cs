/*
 * Draws three value labels, at Minimum, the midpoint and Maximum, spread across the drawing width,
 * with colour and font size taken from app resources and grey and 12 as fallbacks.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.RangeSlider;

public class RangeSliderLabelsDrawable : IDrawable
{
	public double Minimum { get; set; }

	public double Maximum { get; set; }

	public string NumberFormat { get; set; }

	public void Draw(ICanvas canvas, RectF dirtyRect)
	{
		if (Application.Current?.Resources.TryGetValue("TextDark", out var resource) == true)
		{
			canvas.FontColor = resource as Color ?? Colors.Gray;
		}
		else
		{
			canvas.FontColor = Colors.Gray;
		}
		canvas.FontSize = Application.Current?.Resources.TryGetValue("FontSizeCaption", out var fontSizeResource) == true && fontSizeResource is double fontSize ? (float)fontSize : 12;

		var dirtyRectWidth = dirtyRect.Width;

		// Colour and font are already set, but an empty or inverted range draws nothing, which
		// also avoids dividing by zero below.
		if (Maximum <= Minimum) return;


		var middle = Minimum + (Maximum - Minimum) / 2;

		var values = new[] { Minimum, middle, Maximum };
		var format = !string.IsNullOrEmpty(NumberFormat) ? NumberFormat : "F1";

		foreach (var value in values)
		{
			// With Minimum 0, Maximum 10 and width 300, the labels 0.0, 5.0 and 10.0 land at x 0,
			// 150 and 300; each sits in a 60-wide box centred there, so the outer boxes start at
			// -30 and 270.
			var positionX = (float)((value - Minimum) / (Maximum - Minimum)) * dirtyRectWidth;

			var textWidth = 60f; 
			var adjustedX = positionX - textWidth / 2;

			canvas.DrawString(value.ToString(format) ?? "", adjustedX, 0, textWidth, dirtyRect.Height, HorizontalAlignment.Center, VerticalAlignment.Top);
		}
	}
}
