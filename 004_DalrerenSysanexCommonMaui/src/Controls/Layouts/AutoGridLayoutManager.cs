using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Primitives;
using LayoutAlignment = Microsoft.Maui.Primitives.LayoutAlignment;
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Maui.Controls.Layouts;

/// <summary>
/// Places visible children row by row in cells of equal width and height. Measure stores the widest
/// and tallest child, margins included, and ArrangeChildren relies on those values, so arranging
/// before a measure uses stale or zero sizes.
/// </summary>
public sealed class AutoGridLayoutManager : LayoutManager
{
    private readonly AutoGrid _layout;
    private double _maxChildWidth;
    private double _maxChildHeight;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoGridLayoutManager"/> class.
    /// </summary>
    /// <param name="autoGrid">The layout that this manager will be handling.</param>
    public AutoGridLayoutManager(AutoGrid autoGrid)
        : base(autoGrid)
    {
        _layout = autoGrid;
    }

    /// <summary>
    /// Measures the layout and its children.
    /// </summary>
    public override Size Measure(double widthConstraint, double heightConstraint)
    {
        var padding = _layout.Padding;
        // Calculate available space after padding
        var availableWidth = double.IsPositiveInfinity(widthConstraint)
            ? double.PositiveInfinity
            : Math.Max(0, widthConstraint - padding.HorizontalThickness);

        var availableHeight = double.IsPositiveInfinity(heightConstraint)
            ? double.PositiveInfinity
            : Math.Max(0, heightConstraint - padding.VerticalThickness);

        // The maxima are reset on every measure so a child that shrank lowers them.
        _maxChildWidth = 0;
        _maxChildHeight = 0;

        var visibleChildCount = 0;

        // First pass: Measure all children to find maximum dimensions
        for (var i = 0; i < _layout.Count; i++)
        {
            var child = _layout[i];
            // Collapsed children take no cell and are not counted. Hidden children still take a
            // cell.
            if (child.Visibility == Visibility.Collapsed)
                continue;

            visibleChildCount++;

            // Measure child with unlimited width to get its preferred size
            var childSize = child.Measure(double.PositiveInfinity, availableHeight);

            var margin = child.Margin;

            // The margin is included so the widest value covers the whole cell.
            var childTotalWidth = childSize.Width + margin.HorizontalThickness;

            _maxChildWidth = Math.Max(_maxChildWidth, childTotalWidth);
        }

        if (visibleChildCount == 0)
        {
            // With no visible children only the padding is reported, and both maxima stay zero for
            // arrange.
            return new Size(padding.HorizontalThickness, padding.VerticalThickness);
        }

        // Determine optimal number of columns
        var columnsCount = GetColumnsCount(visibleChildCount, availableWidth, _maxChildWidth);
        var rowsCount = GetRowsCount(visibleChildCount, columnsCount);

        // Calculate total spacing
        var totalHorizontalSpacing = (columnsCount - 1) * _layout.HorizontalSpacing;
        var totalVerticalSpacing = (rowsCount - 1) * _layout.VerticalSpacing;

        // Calculate child width to fill available space
        double childWidth;
        // A manual count divides the width only when the width is finite. For example, width 300
        // with 3 columns and spacing 10 gives (300 - 20) / 3 ≈ 93.3 per cell. With infinite width,
        // the widest child is used.
        if (_layout.ColumnCount > 0 && !double.IsPositiveInfinity(availableWidth))
        {
            // Manual column count: distribute width evenly
            childWidth = (availableWidth - totalHorizontalSpacing) / columnsCount;
        }
        else
        {
            // Auto column count: use maximum child width
            childWidth = _maxChildWidth;
        }

        // Second pass: Measure all children again with their actual allocated width
        _maxChildHeight = 0;
        // Children are measured again at the final cell width because content such as wrapped text
        // can grow taller when narrower. The tallest result sets every row's height.
        for (var i = 0; i < _layout.Count; i++)
        {
            var child = _layout[i];
            if (child.Visibility == Visibility.Collapsed)
                continue;

            var margin = child.Margin;
            // Clamped so margins wider than the cell never give a negative width constraint.
            var childAvailableWidth = Math.Max(0, childWidth - margin.HorizontalThickness);

            var childSize = child.Measure(childAvailableWidth, availableHeight);

            var childHeight = childSize.Height + margin.VerticalThickness;

            _maxChildHeight = Math.Max(_maxChildHeight, childHeight);
        }

        // Calculate final layout size
        double layoutWidth;
        if (_layout.ColumnCount > 0 && !double.IsPositiveInfinity(availableWidth))
        {
            // Fixed column count with constrained width: expand to fill available width
            layoutWidth = availableWidth + padding.HorizontalThickness;
        }
        else
        {
            // Auto column count or unconstrained width: size to content
            layoutWidth = columnsCount * _maxChildWidth + totalHorizontalSpacing + padding.HorizontalThickness;
        }

        // Every row uses the tallest child's height, so rows are uniform even when the children
        // differ.
        var layoutHeight = rowsCount * _maxChildHeight + totalVerticalSpacing + padding.VerticalThickness;

        // Ensure measured size respects the constraints and element's size request
        var width = LayoutManager.ResolveConstraints(
            widthConstraint,
            Layout.Width,
            layoutWidth,
            Layout.MinimumWidth,
            Layout.MaximumWidth);

        var height = LayoutManager.ResolveConstraints(
            heightConstraint,
            Layout.Height,
            layoutHeight,
            Layout.MinimumHeight,
            Layout.MaximumHeight);

        return new Size(width, height);
    }

    /// <summary>
    /// Arranges the children of the layout within the specified bounds.
    /// </summary>
    /// <param name="bounds">The bounds within which to arrange the children.</param>
    /// <returns>The size of the arranged content, representing the total space occupied by the layout.</returns>
    public override Size ArrangeChildren(Rect bounds)
    {
        var padding = _layout.Padding;
        var startX = bounds.Left + padding.Left;
        var startY = bounds.Top + padding.Top;
        var layoutWidth = Math.Max(0, bounds.Width - padding.HorizontalThickness);

        // Count visible children
        var visibleChildren = new List<IView>();
        for (var i = 0; i < _layout.Count; i++)
        {
            var child = _layout[i];
            if (child.Visibility != Visibility.Collapsed)
                visibleChildren.Add(child);
        }

        if (visibleChildren.Count == 0)
        {
            return new Size(padding.HorizontalThickness, padding.VerticalThickness);
        }

        // Calculate columns and spacing
        var columnsCount = GetColumnsCount(visibleChildren.Count, layoutWidth, _maxChildWidth);
        var rowsCount = GetRowsCount(visibleChildren.Count, columnsCount);

        // Calculate child width
        double childWidth;
        // Unlike Measure, this tests for a positive width rather than a finite one. A zero width
        // falls back to the widest child.
        if (_layout.ColumnCount > 0 && layoutWidth > 0)
        {
            childWidth = (layoutWidth - (columnsCount - 1) * _layout.HorizontalSpacing) / columnsCount;
        }
        else
        {
            childWidth = _maxChildWidth;
        }

        // Use calculated max child height
        var childHeight = _maxChildHeight;

        // Arrange children in grid
        var childIndex = 0;
        var currentY = startY;
        for (var row = 0; row < rowsCount; row++)
        {
            var currentX = startX;

            // The last row may be partial. For example, 5 children in 2 columns give 3 rows, and
            // the last holds one child.
            for (var col = 0; col < columnsCount && childIndex < visibleChildren.Count; col++, childIndex++)
            {
                var child = visibleChildren[childIndex];
                var margin = child.Margin;

                // Get the child's desired size from measure pass
                var childDesiredSize = child.DesiredSize;

                // Position accounting for margins
                var arrangeX = currentX + margin.Left;
                var arrangeY = currentY + margin.Top;

                // Child stays at its desired width by default
                // Width will only expand if HorizontalLayoutAlignment is set to Fill
                var arrangeWidth = childWidth - margin.HorizontalThickness;
                var arrangeHeight = childHeight - margin.VerticalThickness;

                // Determine final width and position based on alignment
                var finalWidth = childDesiredSize.Width;
                var finalHeight = childDesiredSize.Height;

                // Apply alignment
                switch (child.HorizontalLayoutAlignment)
                {
                    case LayoutAlignment.End:
                        // Right-align within the grid cell
                        arrangeX = currentX + childWidth - childDesiredSize.Width - margin.Right;
                        break;
                    case LayoutAlignment.Center:
                        // Center within the grid cell
                        arrangeX = currentX + margin.Left + (arrangeWidth - childDesiredSize.Width) / 2;
                        break;
                    case LayoutAlignment.Fill:
                        // Only expand to fill when Fill is explicitly set
                        finalWidth = arrangeWidth;
                        break;
                    case LayoutAlignment.Start:
                        // Default: left-align, already positioned correctly
                        break;
                }

                // Apply vertical alignment
                switch (child.VerticalLayoutAlignment)
                {
                    case LayoutAlignment.End:
                        // Bottom-align within the grid cell
                        arrangeY = currentY + childHeight - childDesiredSize.Height - margin.Bottom;
                        break;
                    case LayoutAlignment.Center:
                        // Center within the grid cell
                        arrangeY = currentY + margin.Top + (arrangeHeight - childDesiredSize.Height) / 2;
                        break;
                    case LayoutAlignment.Fill:
                        // Only expand to fill when Fill is explicitly set
                        finalHeight = arrangeHeight;
                        break;
                    case LayoutAlignment.Start:
                        // Default: top-align, already positioned correctly
                        break;
                }

                // Arrange the child
                child.Arrange(new Rect(arrangeX, arrangeY, finalWidth, finalHeight));

                // The position advances by the full cell width whatever width the child got, so
                // columns stay aligned.
                currentX += childWidth + _layout.HorizontalSpacing;
            }

            currentY += childHeight + _layout.VerticalSpacing;
        }

        // Calculate total occupied size
        var totalHorizontalSpacing = (columnsCount - 1) * _layout.HorizontalSpacing;
        var totalVerticalSpacing = (rowsCount - 1) * _layout.VerticalSpacing;

        var totalWidth = columnsCount * childWidth + totalHorizontalSpacing + padding.HorizontalThickness;
        var totalHeight = rowsCount * childHeight + totalVerticalSpacing + padding.VerticalThickness;

        // AdjustForFill lets the reported size grow to the bounds when the layout itself is set to
        // fill.
        return new Size(totalWidth, totalHeight).AdjustForFill(bounds, _layout);
    }

    /// <summary>
    /// Returns the manual count if one is set. Otherwise returns how many cells of the widest child
    /// fit, never fewer than one.
    /// </summary>
    private int GetColumnsCount(int visibleChildCount, double widthConstraint, double maxChildWidth)
    {
        // If ColumnCount is manually set, use it
        if (_layout.ColumnCount > 0)
        {
            return _layout.ColumnCount;
        }

        // Auto-calculate: How many children of maximum width fit in the available width?
        if (visibleChildCount == 0 || maxChildWidth <= 0)
        {
            // With no children, or with children of zero width, one column is used to avoid
            // dividing by zero.
            return 1;
        }

        // If width is infinite, show all children side by side
        if (double.IsPositiveInfinity(widthConstraint))
        {
            // Unbounded width puts every child in a single row.
            return visibleChildCount;
        }

        // Next slot requires maxChildWidth + spacing before the new child
        var slotWidth = maxChildWidth + _layout.HorizontalSpacing;

        // Number of complete slots that fit (including trailing spacing)
        var columns = (int)((widthConstraint + _layout.HorizontalSpacing) / slotWidth);

        // For example, width 330 with a child width of 100 and spacing 15 gives (330 + 15) / 115 =
        // 3 columns. A width narrower than one child still yields one column.
        return Math.Max(1, Math.Min(columns, visibleChildCount));
    }

    private static int GetRowsCount(int visibleChildCount, int columnsCount)
    {
        // Returns zero rows instead of dividing by zero.
        if (columnsCount == 0)
        {
            return 0;
        }

        // Rounds up so a partial row counts. For example, 7 children in 3 columns give 3 rows.
        return (int)Math.Ceiling((double)visibleChildCount / columnsCount);
    }
}
