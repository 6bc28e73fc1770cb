using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace Dalreren.Sysanex.Common.Maui.Controls.Layouts;

/// <summary>
/// A layout that maximizes the width of children and expands children to two columns when possible.
/// </summary>
public class AutoGrid : Layout
{
    /// <summary>
    /// Bindable property for <see cref="HorizontalSpacing"/>.
    /// </summary>
    public static readonly BindableProperty HorizontalSpacingProperty =
        BindableProperty.Create(
            nameof(HorizontalSpacing),
            typeof(double),
            typeof(AutoGrid),
            0.0,
            BindingMode.TwoWay,
            propertyChanged: OnLayoutPropertyChanged);

    /// <summary>
    /// Bindable property for <see cref="VerticalSpacing"/>.
    /// </summary>
    public static readonly BindableProperty VerticalSpacingProperty =
        BindableProperty.Create(
            nameof(VerticalSpacing),
            typeof(double),
            typeof(AutoGrid),
            0.0,
            BindingMode.TwoWay,
            propertyChanged: OnLayoutPropertyChanged);

    /// <summary>
    /// Bindable property for <see cref="ColumnCount"/>.
    /// </summary>
    public static readonly BindableProperty ColumnCountProperty =
        BindableProperty.Create(
            nameof(ColumnCount),
            typeof(int),
            typeof(AutoGrid),
            0,
            BindingMode.TwoWay,
            propertyChanged: OnLayoutPropertyChanged);

    /// <summary>
    /// Gets or sets the horizontal space between children.
    /// </summary>
    public double HorizontalSpacing
    {
        // Spacing goes only between columns, never at the outer edges, so n columns add (n - 1)
        // spacings.
        get => (double)GetValue(HorizontalSpacingProperty);
        set => SetValue(HorizontalSpacingProperty, value);
    }

    /// <summary>
    /// Gets or sets the vertical space between children.
    /// </summary>
    public double VerticalSpacing
    {
        // Spacing goes only between rows, so n rows add (n - 1) spacings.
        get => (double)GetValue(VerticalSpacingProperty);
        set => SetValue(VerticalSpacingProperty, value);
    }

    /// <summary>
    /// Gets or sets the number of columns to display.  If set to zero, the number of columns is determined automatically.
    /// </summary>
    public int ColumnCount
    {
        // The layout manager checks for a count greater than zero, so negative values also mean
        // automatic.
        get => (int)GetValue(ColumnCountProperty);
        set => SetValue(ColumnCountProperty, value);
    }

    /// <summary>
    /// Creates a new layout manager for this layout.
    /// </summary>
    /// <returns>A new AutoGrid layout manager.</returns>
    protected override ILayoutManager CreateLayoutManager()
    {
        // The manager stores child maxima from Measure and reuses them in ArrangeChildren, so it
        // holds state for this layout.
        return new AutoGridLayoutManager(this);
    }

    /// <summary>
    /// Spacing or column changes alter cell sizes, so the layout is measured again.
    /// </summary>
    private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AutoGrid layout)
        {
            layout.InvalidateMeasure();
        }
    }
}
