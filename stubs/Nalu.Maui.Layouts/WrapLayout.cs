// Stand-in for Nalu.Maui.Layouts' wrap layouts (package not served here): HorizontalWrapLayout
// places its children left to right and wraps them onto new lines; with ExpandMode
// DistributeProportionally each line's spare width goes to the children by WrapLayout.ExpandRatio.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Nalu;

public enum WrapLayoutExpandMode { None, DistributeProportionally }

public abstract class WrapLayout : Layout
{
    public static readonly BindableProperty ExpandRatioProperty = BindableProperty.CreateAttached("ExpandRatio", typeof(double), typeof(WrapLayout), 0d,
        propertyChanged: (b, _, _) => ((b as Element)?.Parent as WrapLayout)?.InvalidateMeasure());
    public static readonly BindableProperty HorizontalSpacingProperty = BindableProperty.Create(nameof(HorizontalSpacing), typeof(double), typeof(WrapLayout), 0d,
        propertyChanged: (b, _, _) => ((WrapLayout)b).InvalidateMeasure());
    public static readonly BindableProperty VerticalSpacingProperty = BindableProperty.Create(nameof(VerticalSpacing), typeof(double), typeof(WrapLayout), 0d,
        propertyChanged: (b, _, _) => ((WrapLayout)b).InvalidateMeasure());
    public static readonly BindableProperty ExpandModeProperty = BindableProperty.Create(nameof(ExpandMode), typeof(WrapLayoutExpandMode), typeof(WrapLayout), WrapLayoutExpandMode.None,
        propertyChanged: (b, _, _) => ((WrapLayout)b).InvalidateMeasure());

    public static double GetExpandRatio(BindableObject view) => (double)view.GetValue(ExpandRatioProperty);
    public static void SetExpandRatio(BindableObject view, double value) => view.SetValue(ExpandRatioProperty, value);

    public double HorizontalSpacing
    {
        get => (double)GetValue(HorizontalSpacingProperty);
        set => SetValue(HorizontalSpacingProperty, value);
    }

    public double VerticalSpacing
    {
        get => (double)GetValue(VerticalSpacingProperty);
        set => SetValue(VerticalSpacingProperty, value);
    }

    public WrapLayoutExpandMode ExpandMode
    {
        get => (WrapLayoutExpandMode)GetValue(ExpandModeProperty);
        set => SetValue(ExpandModeProperty, value);
    }
}

public class HorizontalWrapLayout : WrapLayout
{
    protected override ILayoutManager CreateLayoutManager() => new Manager(this);

    private sealed class Manager(HorizontalWrapLayout layout) : ILayoutManager
    {
        private readonly List<List<(IView View, Size Size)>> lines = [];

        public Size Measure(double widthConstraint, double heightConstraint)
        {
            var padding = layout.Padding;
            var available = widthConstraint - padding.HorizontalThickness;
            lines.Clear();
            double lineWidth = 0, width = 0, height = 0, lineHeight = 0;
            foreach (var child in layout.Where(c => c.Visibility != Visibility.Collapsed))
            {
                var size = child.Measure(available, double.PositiveInfinity);
                var needed = lines.Count == 0 ? size.Width : lineWidth + layout.HorizontalSpacing + size.Width;
                if (lines.Count == 0 || needed > available)
                {
                    if (lines.Count > 0) height += lineHeight + layout.VerticalSpacing;
                    lines.Add([]);
                    lineWidth = size.Width;
                    lineHeight = 0;
                }
                else
                    lineWidth = needed;
                lines[^1].Add((child, size));
                lineHeight = Math.Max(lineHeight, size.Height);
                width = Math.Max(width, lineWidth);
            }
            height += lineHeight;
            if (layout.ExpandMode == WrapLayoutExpandMode.DistributeProportionally && !double.IsInfinity(available)
                && lines.Any(line => line.Any(item => GetExpandRatio((BindableObject)item.View) > 0)))
                width = available;
            return new Size(width + padding.HorizontalThickness, height + padding.VerticalThickness);
        }

        public Size ArrangeChildren(Rect bounds)
        {
            Measure(bounds.Width, bounds.Height); // lines for the width actually given
            var padding = layout.Padding;
            var available = bounds.Width - padding.HorizontalThickness;
            var y = bounds.Y + padding.Top;
            foreach (var line in lines)
            {
                var used = line.Sum(item => item.Size.Width) + layout.HorizontalSpacing * (line.Count - 1);
                var ratios = line.Sum(item => GetExpandRatio((BindableObject)item.View));
                var spare = layout.ExpandMode == WrapLayoutExpandMode.DistributeProportionally && ratios > 0 ? Math.Max(0, available - used) : 0;
                var lineHeight = line.Max(item => item.Size.Height);
                var x = bounds.X + padding.Left;
                foreach (var (view, size) in line)
                {
                    var width = size.Width + (spare > 0 ? spare * GetExpandRatio((BindableObject)view) / ratios : 0);
                    view.Arrange(new Rect(x, y, width, lineHeight));
                    x += width + layout.HorizontalSpacing;
                }
                y += lineHeight + layout.VerticalSpacing;
            }
            return bounds.Size;
        }
    }
}
