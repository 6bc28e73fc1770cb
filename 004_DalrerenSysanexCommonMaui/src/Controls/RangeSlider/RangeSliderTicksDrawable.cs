/*
 * Draws a row of tick marks hanging from the top edge, coloured from the IconsActive resource or
 * grey.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.RangeSlider;

public class RangeSliderTicksDrawable : IDrawable
{
	public void Draw(ICanvas canvas, RectF dirtyRect)
	{
		if (Application.Current?.Resources.TryGetValue("IconsActive", out var resource) == true)
		{
			canvas.StrokeColor = resource as Color ?? Colors.Gray;
		}
		else
		{
			canvas.StrokeColor = Colors.Gray;
		}

		canvas.StrokeSize = 1;

		var dirtyRectWidth = dirtyRect.Width;
		var numberOfMajorTicks = 20;
		var x = dirtyRectWidth / numberOfMajorTicks;

		// The inclusive bound gives 21 ticks, the last on the right edge; at width 200 they fall
		// every 10 units, with even ones 10 tall and odd ones 5.
		for (var i = 0; i <= numberOfMajorTicks; i++)
		{
			var tickHeight = i % 2 == 0 ? 10 : 5;
			var position = i * x;
			canvas.DrawLine(position, 0, position, tickHeight);
		}
	}
}
