/*
 * Implements a custom-drawn toggle switch. The GraphicsView subclass holds bindable brushes and a
 * two-way IsOn value, and copies them into a SwitchDrawable that paints a rounded track and a
 * sliding, shadowed thumb. A touch flips IsOn when the control is enabled. The IsOn change handler
 * passes the value to the drawable, then either animates the thumb or snaps it into place, and
 * moves the control among four visual states. An animation manager exists only while the control
 * has a parent, and a sequence counter stops older animations from overwriting newer ones.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Switches;

public class SysaNexSwitchControl : GraphicsView
{
    public static readonly BindableProperty TrackBackgroundProperty =
        BindableProperty.Create(nameof(TrackBackground), typeof(Brush), typeof(SysaNexSwitchControl));

    public static readonly BindableProperty ThumbBackgroundProperty =
        BindableProperty.Create(nameof(ThumbBackground), typeof(Brush), typeof(SysaNexSwitchControl));

    /// <summary>
    /// Two-way binding lets a toggle made by touch flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty IsOnProperty =
        BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(SysaNexSwitchControl), false, BindingMode.TwoWay);

    private const string StateOn = "On";
    private const string StateOff = "Off";
    private const string StateOnDisabled = "OnDisabled";
    private const string StateOffDisabled = "OffDisabled";

    private IAnimationManager _animationManager;
    /// <summary>
    /// Increased on every snap and every animation start; a running animation compares its captured
    /// value against this and stops writing once a newer change has happened.
    /// </summary>
    private int _animationSequence;

    public SysaNexSwitchControl()
    {
        // A 50 by 30 request fits the 40-wide track and the 24-high thumb drawn by SwitchDrawable.
        HeightRequest = 30;
        WidthRequest = 50;
        Drawable = ToggleSwitchDrawable = new SwitchDrawable();
        StartInteraction += OnStartInteraction;
    }

    public SwitchDrawable ToggleSwitchDrawable { get; set; }

    public Brush TrackBackground
    {
        get => (Brush)GetValue(TrackBackgroundProperty);
        set => SetValue(TrackBackgroundProperty, value);
    }

    public Brush ThumbBackground
    {
        get => (Brush)GetValue(ThumbBackgroundProperty);
        set => SetValue(ThumbBackgroundProperty, value);
    }

    public bool IsOn
    {
        get => (bool)GetValue(IsOnProperty);
        set => SetValue(IsOnProperty, value);
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();

        if (Parent != null)
        {
            // Each attach creates a fresh manager; values set before attachment are pushed to the
            // drawable here and the thumb is snapped, not animated.
            _animationManager = new AnimationManager(new PlatformTicker());

            if (ToggleSwitchDrawable is not null)
            {
                ToggleSwitchDrawable.BackgroundPaint = TrackBackground;
                ToggleSwitchDrawable.ThumbPaint = ThumbBackground;
                ToggleSwitchDrawable.IsOn = IsOn;
                ToggleSwitchDrawable.AnimationPercent = IsOn ? 1f : 0f;
            }

            UpdateVisualState();
            Invalidate();
        }
        else
        {
            _animationManager = null;
        }
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == null)
        {
            return;
        }

        // Enabled state only changes the visual state; the drawable does not depend on it.
        if (propertyName == IsEnabledProperty.PropertyName)
        {
            UpdateVisualState();
            return;
        }

        if (ToggleSwitchDrawable is null)
        {
            return;
        }

        if (propertyName == TrackBackgroundProperty.PropertyName)
        {
            ToggleSwitchDrawable.BackgroundPaint = TrackBackground;
            Invalidate();
        }
        else if (propertyName == ThumbBackgroundProperty.PropertyName)
        {
            ToggleSwitchDrawable.ThumbPaint = ThumbBackground;
            Invalidate();
        }
        else if (propertyName == IsOnProperty.PropertyName)
        {
            ToggleSwitchDrawable.IsOn = IsOn;

            // The snap path also advances the sequence, so any animation still running stops
            // moving the thumb.
            if (!CanAnimate())
            {
                _animationSequence++;
                ToggleSwitchDrawable.AnimationPercent = IsOn ? 1f : 0f;
            }
            else
            {
                AnimateToggle();
            }

            UpdateVisualState();
            Invalidate();
        }
    }

    private void UpdateVisualState()
    {
        // For example, a disabled switch that is on goes to "OnDisabled".
        var state = IsEnabled ? (IsOn ? StateOn : StateOff) : (IsOn ? StateOnDisabled : StateOffDisabled);
        VisualStateManager.GoToState(this, state);
    }

    private void OnStartInteraction(object sender, TouchEventArgs e)
    {
        if (!IsEnabled)
        {
            return;
        }

        // The property setter raises OnPropertyChanged, which handles drawing, animation and
        // visual state.
        IsOn = !IsOn;
    }

    private bool CanAnimate()
    {
        // Without a parent the manager is null, so toggles snap instead of animating.
        if (_animationManager?.Ticker is null)
        {
            return false;
        }

        return _animationManager.Ticker.SystemEnabled;
    }

    private void AnimateToggle()
    {
        if (ToggleSwitchDrawable is null)
        {
            return;
        }

        var animationSequence = ++_animationSequence;
        // Starting from the current percent makes a reversal mid-animation continue from where the
        // thumb is; for example, flipping back at 0.4 animates from 0.4 to 0.
        var start = Math.Clamp(ToggleSwitchDrawable.AnimationPercent, 0f, 1f);
        var end = IsOn ? 1f : 0f;

        // Already at the target, so the value is just set and redrawn.
        if (Math.Abs(start - end) < 0.0001f)
        {
            ToggleSwitchDrawable.AnimationPercent = end;
            Invalidate();
            return;
        }

        // Linear progress from 0 to 1 over a 0.1 duration; with start 0.4 and end 1, progress 0.5
        // gives 0.7.
        _animationManager?.Add(new Microsoft.Maui.Animations.Animation(progress =>
        {
            if (animationSequence != _animationSequence || ToggleSwitchDrawable is null)
            {
                return;
            }

            ToggleSwitchDrawable.AnimationPercent = start + (end - start) * (float)progress;
            Invalidate();
        }, 0.0, 0.1, Easing.Linear));
    }
}

public sealed class SwitchDrawable : IDrawable
{
    /// <summary>
    /// The track is a fixed 40 by 16 pill whatever the control's size; the 20 radius rounds its
    /// ends fully.
    /// </summary>
    private const float TrackWidth = 40f;
    private const float TrackHeight = 16f;
    private const float TrackCornerRadius = 20f;

    private const float ThumbSize = 24f;
    private const float ShadowOffsetX = 0f;
    private const float ShadowOffsetY = 4f;
    private const float ShadowBlur = 6f;
    private static readonly Color ShadowColor = new(0f, 0f, 0f, 0.1f);

    public Brush BackgroundPaint { get; set; } = new SolidColorBrush(Colors.Gray);
    public Brush ThumbPaint { get; set; } = new SolidColorBrush(Colors.White);
    public bool IsOn { get; set; }
    public float AnimationPercent { get; set; }

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        // Centres the track; with a 50-wide rect at X 0, trackX is 5.
        var trackX = dirtyRect.X + ((dirtyRect.Width - TrackWidth) / 2f);
        var trackY = dirtyRect.Y + ((dirtyRect.Height - TrackHeight) / 2f);

        var trackRect = new RectF(trackX, trackY, TrackWidth, TrackHeight);

        canvas.SaveState();

        // Solid brushes set a plain fill colour; other brushes are laid over the track rectangle
        // so gradients span it.
        if (BackgroundPaint is SolidColorBrush brush)
        {
            canvas.FillColor = brush.Color;
        }
        else
        {
            canvas.SetFillPaint(BackgroundPaint, trackRect);
        }

        canvas.FillRoundedRectangle(trackRect, TrackCornerRadius);

        canvas.RestoreState();

        var percent = AnimationPercent;
        // Percents outside 0 to 1 fall back to the end that matches IsOn.
        if (percent < 0f || percent > 1f)
        {
            percent = IsOn ? 1f : 0f;
        }

        var startX = trackX;
        // The thumb travels 16 units; percent 0.5 puts it at trackX + 8, and being 24 high it
        // overhangs the track, centred on its middle line.
        var endX = trackX + TrackWidth - ThumbSize;
        var thumbX = startX + ((endX - startX) * percent);
        var thumbY = trackRect.Center.Y - (ThumbSize / 2f);
        var thumbRect = new RectF(thumbX, thumbY, ThumbSize, ThumbSize);

        // Saving and restoring state keeps the shadow on the thumb only.
        canvas.SaveState();
        canvas.SetShadow(new SizeF(ShadowOffsetX, ShadowOffsetY), ShadowBlur, ShadowColor);

        if (ThumbPaint is SolidColorBrush thumb)
        {
            canvas.FillColor = thumb.Color;
        }
        else
        {
            canvas.SetFillPaint(ThumbPaint, thumbRect);
        }

        canvas.FillRoundedRectangle(thumbRect, ThumbSize / 2f);

        canvas.RestoreState();
    }
}
