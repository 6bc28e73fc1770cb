/*
 * Draws a tappable checkbox by handing rendering to a CheckBoxDrawable it owns and keeping that
 * drawable's IsChecked and CheckboxColor in step with the bindable properties. OnPropertyChanged
 * copies changed values into the drawable, calls Invalidate and moves the control to one of four
 * visual states. A touch inside the drawable's last drawn bounds flips IsChecked, and because that
 * property binds two-way by default the new value flows back to its binding source.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Checkboxes;

/// <summary>
/// A checkbox control that can be checked or unchecked.
/// </summary>
public class BionicCheckboxControl : GraphicsView
{
    /// <summary>
    /// VisualStateManager receives these names, so styles must define states with exactly these
    /// names for the checked and disabled looks to apply.
    /// </summary>
    private const string StateChecked = "Checked";
    private const string StateUnchecked = "Unchecked";
    private const string StateCheckedDisabled = "CheckedDisabled";
    private const string StateUncheckedDisabled = "UncheckedDisabled";
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool),
        typeof(BionicCheckboxControl), false, BindingMode.TwoWay);

    public static readonly BindableProperty CheckboxColorProperty = BindableProperty.Create(nameof(CheckboxColor), typeof(Color),
        typeof(BionicCheckboxControl), null, BindingMode.OneWay);

    private CheckBoxDrawable _checkBoxDrawable;

    /// <summary>
    /// Gets or sets a value indicating whether the checkbox is checked.
    /// </summary>
    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public Color CheckboxColor
    {
        get => (Color)GetValue(CheckboxColorProperty);
        set => SetValue(CheckboxColorProperty, value);
    }

    public BionicCheckboxControl()
    {
        AutomationId = "Checkbox";
        Drawable = _checkBoxDrawable = new CheckBoxDrawable(this);
        StartInteraction += OnStartInteraction;

        bool isTablet = DeviceInfo.Idiom == DeviceIdiom.Tablet;
        // The control is a square of 32 units on tablets and 24 elsewhere, and CheckBoxDrawable
        // pads and sizes its shapes from these bounds.
        WidthRequest = HeightRequest = isTablet ? 32 : 24;
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();

        // Once the control is attached, the current property values are copied into the drawable
        // and the visual state is applied. A null parent means the control was detached, so
        // nothing is done.
        if (Parent is null || _checkBoxDrawable is null)
        {
            return;
        }

        _checkBoxDrawable.IsChecked = IsChecked;
        _checkBoxDrawable.CheckboxColor = CheckboxColor;
        UpdateVisualState();
        Invalidate();
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == null)
        {
            return;
        }

        if (propertyName == VisualElement.IsEnabledProperty.PropertyName)
        {
            UpdateVisualState();
            return;
        }

        // Setting AutomationId in the constructor raises a property change before the drawable is
        // assigned, so this guard stops that call from dereferencing null.
        if (_checkBoxDrawable is null)
        {
            return;
        }

        switch (propertyName)
        {
            case nameof(IsChecked):
                _checkBoxDrawable.IsChecked = IsChecked;
                Invalidate();
                UpdateVisualState();
                break;
            case nameof(CheckboxColor):
                _checkBoxDrawable.CheckboxColor = CheckboxColor;
                Invalidate();
                break;
        }
    }

    private void UpdateVisualState()
    {
        var state = IsEnabled
            ? (IsChecked ? StateChecked : StateUnchecked)
            : (IsChecked ? StateCheckedDisabled : StateUncheckedDisabled);

        VisualStateManager.GoToState(this, state);
    }

    private void OnStartInteraction(object sender, TouchEventArgs e)
    {
        if (!IsEnabled)
        {
            return;
        }

        if (_checkBoxDrawable is null)
        {
            return;
        }

        // With no touches, FirstOrDefault returns PointF.Zero, which the next check treats as no
        // input.
        var touchPoint = e.Touches.FirstOrDefault();
        if (touchPoint == PointF.Zero)
        {
            return;
        }

        // The hitbox is the full rectangle passed to the most recent Draw call.
        if (_checkBoxDrawable.IsPointInHitbox(touchPoint))
        {
            IsChecked = !IsChecked;
        }
    }
}
