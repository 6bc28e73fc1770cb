/*
 * A slider control that maps a double between Minimum and Maximum onto a horizontal track shown by
 * a thumb, an active-track bar, a tooltip and two drawables for ticks and labels. A private
 * ThumbValue holds the shown value; its setter clamps and snaps to Step and moves the thumb and
 * tooltip text. The bindable Value is coerced the same way and copied into ThumbValue unless a
 * drag is under way. During a pan, ThumbValue follows the finger and Value is written after a
 * debounce, then set directly on release. Positioning waits for _trackWidth, which stays zero
 * until the first size change.
 */
using System.Threading;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.RangeSlider;

public partial class BionicRangeSlider
{
    private const int DebounceDelayMs = 150;
    /// <summary>
    /// Taken off each side of the control width to get _trackWidth, and added back when placing the
    /// tooltip in whole-control coordinates.
    /// </summary>
    private const double TrackHorizontalPadding = 20;

    /// <summary>
    /// Width minus both paddings, e.g. 300 gives 260; zero or less means no usable layout, and
    /// positioning methods return early.
    /// </summary>
    private double _trackWidth;
    /// <summary>
    /// True from pan Started until Completed or Canceled; while set, OnValueChanged ignores
    /// incoming Value so a lagging debounced write cannot pull the thumb away from the finger.
    /// </summary>
    private bool _isDragging;
    /// <summary>
    /// PanUpdatedEventArgs.TotalX is cumulative from the gesture start, so it is added to this
    /// starting offset.
    /// </summary>
    private double _dragStartTranslationX;
    /// <summary>
    /// Replaced on every running pan update; cancelling it drops the pending delayed Value write.
    /// </summary>
    private CancellationTokenSource? _debounceCts;

    public BionicRangeSlider()
    {
        InitializeComponent();

        SizeChanged += OnSizeChanged;
        TooltipContainer.SizeChanged += OnTooltipSizeChanged;

        TicksView.Drawable = new RangeSliderTicksDrawable();
        // At construction these are the property defaults; OnRangeChanged and
        // OnNumberFormatChanged keep the drawable in step afterwards.
        LabelsView.Drawable = new RangeSliderLabelsDrawable
        {
            Minimum = Minimum,
            Maximum = Maximum,
            NumberFormat = NumberFormat
        };
    }

    #region Bindable Properties

    /// <summary>
    /// Every stored Value passes through CoerceValue, so it is clamped and snapped before
    /// OnValueChanged sees it.
    /// </summary>
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(
            nameof(Value),
            typeof(double),
            typeof(BionicRangeSlider),
            0.0,
            BindingMode.TwoWay,
            coerceValue: CoerceValue,
            propertyChanged: OnValueChanged);

    public static readonly BindableProperty MinimumProperty =
        BindableProperty.Create(
            nameof(Minimum),
            typeof(double),
            typeof(BionicRangeSlider),
            0.0,
            propertyChanged: OnRangeChanged);

    /// <summary>
    /// Minimum and Maximum both default to 0, and while Maximum is not above Minimum, coercion,
    /// snapping, thumb placement and tooltip text are all skipped.
    /// </summary>
    public static readonly BindableProperty MaximumProperty =
        BindableProperty.Create(
            nameof(Maximum),
            typeof(double),
            typeof(BionicRangeSlider),
            0.0,
            propertyChanged: OnRangeChanged);

    public static readonly BindableProperty NumberFormatProperty =
        BindableProperty.Create(
            nameof(NumberFormat),
            typeof(string),
            typeof(BionicRangeSlider),
            "0.0",
            propertyChanged: OnNumberFormatChanged);

    /// <summary>
    /// Zero or negative leaves values continuous, since SnapToStep returns them unchanged.
    /// </summary>
    public static readonly BindableProperty StepProperty =
        BindableProperty.Create(
            nameof(Step),
            typeof(double),
            typeof(BionicRangeSlider),
            0.0,
            propertyChanged: OnStepChanged);

    #endregion

    #region Public API

    /// <summary>
    /// The current value of the slider. Bindable, two-way.
    /// </summary>
    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// The minimum selectable value. Bindable, one-way.
    /// </summary>
    public double Minimum
    {
        get => (double)GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    /// <summary>
    /// The maximum selectable value. Bindable, one-way.
    /// </summary>
    public double Maximum
    {
        get => (double)GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    /// <summary>
    /// Number format string for tooltip and tick labels (e.g., "0.0").
    /// </summary>
    public string NumberFormat
    {
        get => (string)GetValue(NumberFormatProperty);
        set => SetValue(NumberFormatProperty, value);
    }

    /// <summary>
    /// The step increment. Zero means continuous. Bindable, one-way.
    /// </summary>
    public double Step
    {
        get => (double)GetValue(StepProperty);
        set => SetValue(StepProperty, value);
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// The current value for visual representation. Updates while dragging, separate from bindable Value.
    /// </summary>
    private double ThumbValue
    {
        get => field;
        set
        {
            var targetValue = value;

            // Math.Clamp throws when its minimum exceeds its maximum, so an empty or inverted
            // range stores the value as given.
            if (Maximum > Minimum)
            {
                targetValue = Math.Clamp(targetValue, Minimum, Maximum);
                targetValue = SnapToStep(targetValue);
            }

            // The thumb and text are refreshed only on an actual change, so self-assignment does
            // nothing unless clamping or snapping alters the value.
            if (field != targetValue)
            {
                field = targetValue;
                UpdateThumbPosition(field);
                UpdateTooltipText(field);
            }
        }
    }

    #endregion

    #region Property Changed Handlers

    private static object CoerceValue(BindableObject bindable, object value)
    {
        var self = (BionicRangeSlider)bindable;
        var result = (double)value;

        // Same guard as the ThumbValue setter, for the same Math.Clamp reason.
        if (self.Maximum > self.Minimum)
        {
            result = Math.Clamp(result, self.Minimum, self.Maximum);
            result = self.SnapToStep(result);
        }

        return result;
    }

    private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = (BionicRangeSlider)bindable;
        if (self._isDragging)
            return;

        var newDoubleValue = (double)newValue;
        if (self.ThumbValue != newDoubleValue)
            self.ThumbValue = newDoubleValue;
    }

    private static void OnStepChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = (BionicRangeSlider)bindable;
        // Only ThumbValue is re-snapped here; the stored Value keeps whatever it held.
        self.ThumbValue = self.ThumbValue; // Re-snap to the new step
    }

    private static void OnRangeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = (BionicRangeSlider)bindable;
        self.ThumbValue = self.ThumbValue; // Re-clamp to the new range

        if (self.LabelsView.Drawable is RangeSliderLabelsDrawable drawable)
        {
            drawable.Minimum = self.Minimum;
            drawable.Maximum = self.Maximum;
            self.LabelsView.Invalidate();
        }

        // Thumb placement is redone even when ThumbValue is unchanged, because its position is
        // relative to the range: 5 sits at half of 0 to 10 but a quarter of 0 to 20.
        if (self._trackWidth > 0)
        {
            self.UpdateThumbPosition(self.ThumbValue);
            self.TicksView.Invalidate();
            self.UpdateTooltipText(self.ThumbValue);
        }
    }

    private static void OnNumberFormatChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = (BionicRangeSlider)bindable;
        var format = (string)newValue;

        if (self.LabelsView.Drawable is RangeSliderLabelsDrawable drawable)
        {
            drawable.NumberFormat = format;
            self.LabelsView.Invalidate();
        }

        // A new format can change the tooltip's width, which in turn fires OnTooltipSizeChanged
        // for a second placement.
        if (self._trackWidth > 0)
        {
            self.UpdateThumbPosition(self.ThumbValue);
            self.UpdateTooltipText(self.ThumbValue);
        }
    }

    #endregion

    #region Layout & Measurement

    private void OnSizeChanged(object? sender, EventArgs e)
    {
        _trackWidth = Width - (TrackHorizontalPadding * 2);

        if (_trackWidth > 0)
        {
            UpdateThumbPosition(ThumbValue);
            TicksView.Invalidate();
            LabelsView.Invalidate();
        }
    }

    private void OnTooltipSizeChanged(object? sender, EventArgs e)
    {
        // Re-evaluate position once the container has actual dimensions.
        UpdateThumbPosition(ThumbValue);
        UpdateTooltipText(ThumbValue);
    }

    #endregion

    #region Pan Gesture Handling

    private void OnPanUpdated(object? sender, PanUpdatedEventArgs e)
    {
        if (_trackWidth <= 0)
            return;
        if (Maximum <= Minimum)
            return;

        // Falls back to 16 before the thumb is measured, matching the radius of 8 used in
        // UpdateThumbPosition.
        var thumbWidth = Thumb.Width > 0 ? Thumb.Width : 16d;
        // Distance the thumb's left edge can travel, e.g. 260 minus 16 gives 244.
        var trackRange = _trackWidth - thumbWidth;
        if (trackRange <= 0)
            return;

        switch (e.StatusType)
        {
            case GestureStatus.Started:
                _isDragging = true;
                _dragStartTranslationX = Thumb.TranslationX;
                break;

            case GestureStatus.Running:
                // E.g. starting at 61 and dragging 61 more gives 122 / 244 = 0.5, which with a
                // range of 0 to 10 yields 5.
                var percent = Math.Clamp(_dragStartTranslationX + e.TotalX, 0, trackRange) / trackRange;
                var newUnclampedValue = Minimum + (percent * (Maximum - Minimum));

                ThumbValue = newUnclampedValue; // Setter will clamp and snap
                DebounceSetValue(ThumbValue);
                break;

            case GestureStatus.Completed:
            case GestureStatus.Canceled:
                // Cancelled first so no delayed write lands after this final one.
                _debounceCts?.Cancel();
                Value = ThumbValue;
                // Cleared only after Value is set, so the resulting OnValueChanged does not
                // reassign the thumb.
                _isDragging = false;
                break;
        }
    }

    /// <summary>
    /// Debounced method to set <see cref="Value"/> with a delay.
    /// </summary>
    /// <param name="value">The value to set.</param>
    private void DebounceSetValue(double value)
    {
        // Any earlier pending dispatch sees its captured token cancelled and returns without
        // writing.
        _debounceCts?.Cancel();
        _debounceCts?.Dispose();
        _debounceCts = new CancellationTokenSource();
        var token = _debounceCts.Token;

        // Runs on the dispatcher after the delay, so Value is written only once the pan pauses for
        // that long.
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(DebounceDelayMs),
            () =>
            {
                if (token.IsCancellationRequested)
                    return;
                Value = value;
            });
    }

    #endregion

    #region Value Calculation

    private double SnapToStep(double value)
    {
        if (Step <= 0)
            return value;

        // E.g. Minimum 0, Step 0.5, value 1.25: 2.5 rounds away from zero to 3, giving 1.5.
        var steps = Math.Round((value - Minimum) / Step, MidpointRounding.AwayFromZero);
        var snapped = Minimum + (steps * Step);

        // Rounding to 10 places removes binary drift such as 0.30000000000000004; the clamp
        // catches a last step past Maximum, e.g. Maximum 1, Step 0.4, value 1 snaps to 1.2 and is
        // clamped to 1.
        return Math.Clamp(Math.Round(snapped, 10), Minimum, Maximum);
    }

    private void UpdateThumbPosition(double value)
    {
        if (_trackWidth <= 0)
            return;
        if (Maximum <= Minimum)
            return;

        var clampedValue = Math.Clamp(value, Minimum, Maximum);

        var thumbRadius = Thumb.Width > 0 ? Thumb.Width / 2 : 8;
        const double buffer = 0; // Buffer is in layout, not here
        var halfThumb = thumbRadius + buffer;
        var maxOffset = _trackWidth - halfThumb;

        var percent = (clampedValue - Minimum) / (Maximum - Minimum);
        // Percent 0 puts the centre at halfThumb and 1 at _trackWidth minus halfThumb, so the
        // thumb never overhangs the track; the left offset then equals percent times trackRange,
        // as in the pan handler.
        var newCenterX = halfThumb + (percent * (maxOffset - halfThumb));

        // Position thumb center at newCenterX
        Thumb.TranslationX = newCenterX - thumbRadius;
        // The active bar runs from the track start to the thumb centre.
        ActiveTrack.WidthRequest = newCenterX;

        // Tooltip centered on thumb, plus symmetric padding for x position calculations

        var tooltipWidth = TooltipContainer.Width > 0 ? TooltipContainer.Width : 44;
        var tooltipHalf = tooltipWidth / 2;
        var tooltipCenterX = newCenterX + TrackHorizontalPadding; // Convert back to full-slider coordinate space.
        var tooltipLeft = tooltipCenterX - tooltipHalf;

        // Keeps the tooltip inside the control; Math.Max stops Math.Clamp from throwing when the
        // tooltip is wider than the control.
        TooltipContainer.TranslationX = Math.Clamp(tooltipLeft, 0, Math.Max(0, Width - tooltipWidth));
    }

    private void UpdateTooltipText(double value)
    {
        if (Maximum <= Minimum)
            return;

        var clampedValue = Math.Clamp(value, Minimum, Maximum);
        var format = NumberFormat;

        // Formatting uses the current culture, so decimal separators follow the device settings.
        TooltipLabel.Text = clampedValue.ToString(format);
    }

    #endregion
}
