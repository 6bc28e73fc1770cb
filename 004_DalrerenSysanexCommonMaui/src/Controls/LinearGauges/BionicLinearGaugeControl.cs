/*
 * Shows a horizontal gauge by handing drawing to a BionicLinearGaugeDrawable it owns. Each change
 * to the bindable Value is copied into that drawable, and Invalidate then makes the view repaint
 * with it.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.LinearGauges;

public class BionicLinearGaugeControl : GraphicsView
{
    private readonly BionicLinearGaugeDrawable _drawable;

    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(float), typeof(BionicLinearGaugeControl), 0f, BindingMode.TwoWay,
            propertyChanged: OnValueChanged);

    public float Value
    {
        get => (float)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public BionicLinearGaugeControl()
    {
        // Seeds the drawable with the current Value, because propertyChanged does not run for the
        // default value.
        _drawable = new BionicLinearGaugeDrawable
        {
            Value = Value
        };
        Drawable = _drawable;
    }

    private static void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BionicLinearGaugeControl view)
        {
            view._drawable.Value = (float)newValue;
            view.Invalidate();
        }
    }
}
