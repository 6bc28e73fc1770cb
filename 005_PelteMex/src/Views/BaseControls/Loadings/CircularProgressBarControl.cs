/*
 * Shows a circular progress view whose bindable Progress is clamped to 0–100 and mirrored into the
 * CircularProgressBarDrawable it owns as its Drawable. When Progress rises, the control animates
 * the drawable's own value and redraws on each tick. When Progress falls, the new value is applied
 * at once. Size only sets the requested width and height, and the drawable fits the ring to
 * whatever bounds it is given.
 */
using System;

namespace PelteMex.Views.BaseControls.Loadings;

public class CircularProgressBarControl : GraphicsView
{
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
        nameof(Progress),
        typeof(double),
        typeof(CircularProgressBarControl),
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: ProgressPropertyChanged,
        coerceValue: CoerceProgressValue);

    public static readonly BindableProperty SizeProperty = BindableProperty.Create(
        nameof(Size),
        typeof(int),
        typeof(CircularProgressBarControl),
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: SizePropertyChanged);

    public CircularProgressBarControl()
    {
        // Seeds the drawable with the property's default of 0, so the first draw matches the
        // property before any change callback runs.
        Drawable = new CircularProgressBarDrawable
        {
            Progress = Progress
        };
    }

    public double Progress
    {
        get => (double)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }

    public int Size
    {
        get => (int)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    private static object CoerceProgressValue(BindableObject bindable, object value)
    {
        double progress = (double)value;
        // Coercion runs before the change callback, so 130 is stored as 100 and -5 as 0.
        return Math.Clamp(progress, 0d, 100d);
    }

    private static void ProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is CircularProgressBarControl { Drawable: CircularProgressBarDrawable drawable } circularProgressBar)
        {
            // Compares against the drawable rather than oldValue, because mid-animation the
            // drawable holds the in-between value; going from 20 to 60 eases the drawable through
            // intermediate values over 350 ms.
            if ((double)newValue > drawable.Progress)
            {
                new Animation((value) =>
                {
                    drawable.Progress = value;
                    circularProgressBar.Invalidate();
                }, drawable.Progress, (double)newValue).Commit(circularProgressBar, "ProgressAnimation", length: 350, easing: Easing.SinInOut);
            }
            else
            {
                // Stops any running rise first so that its later ticks cannot overwrite the
                // smaller value.
                circularProgressBar.AbortAnimation("ProgressAnimation");
                drawable.Progress = (double)newValue;
                circularProgressBar.Invalidate();
            }
        }
    }

    private static void SizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is CircularProgressBarControl circularProgressBar
            && circularProgressBar.Drawable is CircularProgressBarDrawable drawable)
        {
            // Adds 10 to the requested size, so Size 100 asks for 110 by 110.
            circularProgressBar.HeightRequest = (int)newValue + 10;
            circularProgressBar.WidthRequest = (int)newValue + 10;
            circularProgressBar.Invalidate();
        }
    }
}
