/*
 * Renders the checkbox as a rounded square inset by a padding that depends on the device. When
 * IsChecked is true the square is filled with CheckboxColor and overlaid with a white check mark;
 * otherwise it is outlined in that color over a transparent fill. The mark comes from path data
 * parsed once in the constructor, scaled to a fixed width and centered. Draw paints the background
 * and then the check, and records the drawn rectangle as the hitbox for taps.
 */
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Checkboxes;

public class CheckBoxDrawable : IDrawable
{
    private const string CheckPathData =
        "M10.1227 0.00312729C9.90178 0.00312729 9.79195 0.112954 9.79195 0.224015L4.49681 8.05505L2.06828 5.62899C1.94682 5.57444 1.81518 5.54624 1.68203 5.54624C1.54888 5.54624 1.41725 5.57444 1.29578 5.62899L0.0827514 6.84202C0.0282027 6.96348 0 7.09512 0 7.22827C0 7.36141 0.0282027 7.49305 0.0827514 7.61451L3.61202 11.1438C3.88178 11.3983 4.22973 11.554 4.59923 11.5856H4.70906C4.90703 11.5856 5.10171 11.5349 5.27453 11.4384C5.44735 11.3418 5.59254 11.2026 5.69627 11.034L11.8873 1.87882C11.9316 1.82113 11.9638 1.75518 11.9822 1.68483C12.0006 1.61448 12.0048 1.54117 11.9944 1.46919C11.9841 1.39722 11.9595 1.32804 11.922 1.26573C11.8845 1.20341 11.835 1.14922 11.7762 1.10633L10.4534 0.112954C10.4099 0.0711728 10.3577 0.0396291 10.3005 0.0206277C10.2432 0.00162629 10.1825 -0.00435279 10.1227 0.00312729Z";
    private readonly PathF _checkPath;
    private readonly BionicCheckboxControl _control;
    /// <summary>
    /// The padding is applied on every side: 4 on tablets and 3 elsewhere, so a 24-unit phone
    /// checkbox draws an 18-unit square.
    /// </summary>
    private readonly float Padding = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 4f : 3f;

    private RectF _hitbox;

    public CheckBoxDrawable(BionicCheckboxControl control)
    {
        _control = control;
        var pathBuilder = new PathBuilder();

        _checkPath = pathBuilder.BuildPath(CheckPathData);
    }

    public bool IsChecked { get; set; }

    public Color CheckboxColor { get; set; } = Colors.Black;

    public double StrokeThickness { get; set; } = 2;

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        DrawBackground(canvas, dirtyRect);
        DrawCheck(canvas, dirtyRect);

        // The rectangle is recorded after drawing, so IsPointInHitbox treats the whole dirty
        // rectangle, padding included, as the tap area.
        _hitbox = new RectF(dirtyRect.X, dirtyRect.Y, dirtyRect.Width, dirtyRect.Height);
    }

    public bool IsPointInHitbox(PointF point)
    {
        return _hitbox.Contains(point.X, point.Y);
    }

    public virtual void DrawBackground(ICanvas canvas, RectF dirtyRect)
    {
        canvas.SaveState();

        float totalWidth = dirtyRect.Width - Padding * 2;
        float totalHeight = dirtyRect.Height - Padding * 2;
        // Taking the smaller side keeps the shape square, and the offsets below center it along
        // the longer side. For example, 30 by 24 on a phone gives size 18, with x at X + 3 + 3.
        float size = MathF.Min(totalWidth, totalHeight);

        float x = dirtyRect.X + Padding + (totalWidth - size) / 2f;
        float y = dirtyRect.Y + Padding + (totalHeight - size) / 2f;

        const float cornerRadius = 3f;

        if (IsChecked)
        {
            canvas.FillColor = CheckboxColor;
            canvas.FillRoundedRectangle(x, y, size, size, cornerRadius);
        }
        else
        {
            canvas.FillColor = Colors.Transparent;
            canvas.FillRoundedRectangle(x, y, size, size, cornerRadius);

            float strokeSize = (float)StrokeThickness;
            canvas.StrokeSize = strokeSize;
            canvas.StrokeColor = CheckboxColor;
            // A stroke is centered on its path, so moving in by half the stroke and shrinking by a
            // whole stroke keeps the outline inside the square. With size 18 and stroke 2, the
            // outline starts 1 unit in and has a side of 16.
            canvas.DrawRoundedRectangle(
                x + strokeSize / 2f,
                y + strokeSize / 2f,
                size - strokeSize,
                size - strokeSize,
                cornerRadius
            );
        }

        canvas.RestoreState();
    }

    public virtual void DrawCheck(ICanvas canvas, RectF dirtyRect)
    {
        if (!IsChecked)
        {
            return;
        }

        canvas.SaveState();

        float totalWidth = dirtyRect.Width - Padding * 2;
        float totalHeight = dirtyRect.Height - Padding * 2;
        float size = MathF.Min(totalWidth, totalHeight);

        float checkSize = DeviceInfo.Idiom == DeviceIdiom.Tablet ? 12f : 9f;
        RectF pathBounds = _checkPath.Bounds;
        // The scale maps the path's own width to checkSize (9 on phones, 12 on tablets), and the
        // height uses the same factor so the mark keeps its proportions.
        float scale = checkSize / pathBounds.Width;
        float scaledHeight = pathBounds.Height * scale;

        float x = dirtyRect.X + Padding + (totalWidth - size) / 2f;
        float y = dirtyRect.Y + Padding + (totalHeight - size) / 2f;

        // Subtracting the scaled path origin cancels any offset built into the path data, so the
        // mark lands centered. On a 24-unit phone box its left edge goes to 3 + (18 - 9) / 2 =
        // 7.5.
        float translateX = x + (size - checkSize) / 2f - pathBounds.X * scale;
        float translateY = y + (size - scaledHeight) / 2f - pathBounds.Y * scale;

        // Translate is applied before Scale so the offsets stay in view units while only the path
        // coordinates are scaled.
        canvas.Translate(translateX, translateY);
        canvas.Scale(scale, scale);
        canvas.FillColor = Colors.White;
        canvas.FillPath(_checkPath);
        canvas.RestoreState();
    }
}
