/*
 * Shows a progress value from 0 to 100 as an animated ring by holding a
 * BionicCircularProgressBarDrawable as its Drawable and pushing each Progress change into it.
 * Rises in Progress are tweened frame by frame, while drops are applied at once; Size only resizes
 * the view with 10 units of padding and redraws.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Progress;

public class BionicCircularProgressBarControl : GraphicsView
{
	public BionicCircularProgressBarControl()
	{
		Drawable = new BionicCircularProgressBarDrawable
	    {
	        Progress = Progress
	    };
	}

	public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
		nameof(Progress),
		typeof(double),
		typeof(BionicCircularProgressBarControl),
		null,
		BindingMode.OneWay,
		coerceValue: CoerceProgressValue,
		propertyChanged: ProgressPropertyChanged);

	public double Progress
	{
		get => (double)GetValue(ProgressProperty);
		set => SetValue(ProgressProperty, value);
	}

	/// <summary>
	/// Clamps the value before it is stored and before the change callback runs, so 150 becomes 100
	/// and -5 becomes 0, and the drawable only receives values from 0 to 100.
	/// </summary>
	private static object CoerceProgressValue(BindableObject bindable, object value) => Math.Clamp((double)value, 0, 100);

	private static void ProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is not BionicCircularProgressBarControl view ||
			view.Drawable is not BionicCircularProgressBarDrawable drawable)
			return;

		// Only increases animate: going from 40 to 70 interpolates the drawable's value from 40 to
		// 70 over 350 ms with a tick every 16 ms, redrawing on each tick.
		if ((double)newValue > drawable.Progress)
		{
			var animation = new Animation(value =>
			{
				drawable.Progress = value;
				view.Invalidate();
			}, drawable.Progress, (double)newValue);
			animation.Commit(view, "ProgressAnimation", 16, 350, Easing.SinInOut);

		}
		else
		{
			// Stops any running rise first, so its later ticks cannot overwrite the lower value
			// set next.
			view.AbortAnimation("ProgressAnimation");
			drawable.Progress = (double)newValue;
            view.Invalidate();
		}
	}

	public static readonly BindableProperty SizeProperty = BindableProperty.Create(
		nameof(Size),
		typeof(int),
		typeof(BionicCircularProgressBarControl),
		null,
		BindingMode.OneWay,
		propertyChanged: SizePropertyChanged);

	public int Size
	{
		get => (int)GetValue(SizeProperty);
		set => SetValue(SizeProperty, value);
	}

	private static void SizePropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		if (bindable is not BionicCircularProgressBarControl view ||
		view.Drawable is not BionicCircularProgressBarDrawable drawable)
			return;
		// The extra 10 gives room around the ring, so a Size of 100 requests 110 by 110.
		view.HeightRequest = (int)newValue + 10;
		view.WidthRequest = (int)newValue + 10;
		view.Invalidate();
	}
}
