/*
 * Implements a templated numeric stepper: a minus button, an entry and a plus button that edit a
 * bindable double Value in steps of 0.1. OnApplyTemplate finds the named template parts and their
 * tint behaviors. After that, every change of Value, whether from a binding, a click or typed
 * text, rewrites the entry text and re-evaluates each button's enabled state and icon colour.
 * Clicks go through SetValueClamped and typed text is clamped separately. Both round to one
 * decimal so repeated 0.1 steps do not pile up binary drift.
 */
using System.Globalization;
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Graphics;
using Dalreren.Sysanex.Common.Maui.Controls.Labels;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Stepper
{
    public partial class NumericStepperControl : TemplatedView
    {
        /// <summary>
        /// Two-way by default, so clicked and typed values flow back to the bound source; each
        /// change refreshes the entry and buttons through ValueChanged.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(
                nameof(Value),
                typeof(double),
                typeof(NumericStepperControl),
                defaultValue: 0.0,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: ValueChanged);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Defaults to double.MinValue, so with no bound set the minus button stays enabled.
        /// Changing a bound only re-evaluates the buttons; it does not pull the current Value into
        /// range.
        /// </summary>
        public static readonly BindableProperty MinimumValueProperty =
            BindableProperty.Create(
                nameof(MinimumValue),
                typeof(double),
                typeof(NumericStepperControl),
                defaultBindingMode: BindingMode.OneWay,
                defaultValueCreator: _ => double.MinValue,
                propertyChanged: OnMinMaxValuechanged);

        public double MinimumValue
        {
            get => (double)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public static readonly BindableProperty MaximumValueProperty =
            BindableProperty.Create(
                nameof(MaximumValue),
                typeof(double),
                typeof(NumericStepperControl),
                defaultBindingMode: BindingMode.OneWay,
                defaultValueCreator: _ => double.MaxValue,
                propertyChanged: OnMinMaxValuechanged);

        public double MaximumValue
        {
            get => (double)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        public static readonly BindableProperty UnitProperty =
            BindableProperty.Create(
                nameof(Unit),
                typeof(string),
                typeof(NumericStepperControl),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        private Entry? _entry;
        private HorizontalStackLayout? _rootLayout;
        
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate; if the control template uses
        /// other names, the matching fields stay null and their updates are skipped.
        /// </summary>
        public const string ValueEntry = nameof(ValueEntry);
        public const string RootLayout = nameof(RootLayout);

        /// <summary>
        /// The first IconTintColorBehavior on each button, recoloured to show whether that button
        /// is enabled.
        /// </summary>
        private IconTintColorBehavior? _plusTintBehavior;
        private IconTintColorBehavior? _minusTintBehavior;

        public const string MinusButton = nameof(MinusButton);
        public const string PlusButton = nameof(PlusButton);
        
        private ImageButton? _minusButton;
        private ImageButton? _plusButton;

        
        private static void ValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NumericStepperControl)bindable;
            control.UpdateEntryText();
            control.UpdateButtonStates();
        }

        public NumericStepperControl()
        {
            InitializeComponent();
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            _entry = GetTemplateChild(ValueEntry) as Entry;
            _rootLayout = GetTemplateChild(RootLayout) as HorizontalStackLayout;

            _minusButton = GetTemplateChild(MinusButton) as ImageButton;
            _plusButton  = GetTemplateChild(PlusButton)  as ImageButton;
            
            _plusTintBehavior = _plusButton?.Behaviors.OfType<IconTintColorBehavior>().FirstOrDefault();
            _minusTintBehavior = _minusButton?.Behaviors.OfType<IconTintColorBehavior>().FirstOrDefault();

            // The template parts did not exist when Value was first set, so the entry and buttons
            // are synced now.
            UpdateEntryText();
            UpdateButtonStates();
        }

        private void MinusButton_Clicked(object? sender, EventArgs e)
        {
            // Subtracting in binary drifts, e.g. 0.3 - 0.1 = 0.19999999999999998, which
            // RoundToStep turns back into 0.2.
            double newValue = Value - 0.1;
            SetValueClamped(RoundToStep(newValue));
        }

        private void PlusButton_Clicked(object? sender, EventArgs e)
        {
            double newValue = Value + 0.1;
            SetValueClamped(RoundToStep(newValue));
        }
        
        private static void OnMinMaxValuechanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NumericStepperControl)bindable).UpdateButtonStates();
        }
        
        private void ValueEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            
            // Blank text, or text beginning or ending with a decimal point, is left alone, so
            // input like "3." is not parsed and rewritten while the user is still typing.
            if (string.IsNullOrWhiteSpace(text) || text.EndsWith('.') || text.StartsWith('.'))
                return;

            // Invariant culture accepts only '.' as the decimal separator, matching the format
            // UpdateEntryText writes.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
            {
                result = RoundToStep(result);

                if (result <= MinimumValue)
                    Value = MinimumValue;
                else if (result >= MaximumValue)
                    Value = MaximumValue;
                else
                    Value = result;

                // Needed when Value does not change: typing 3.14 while Value is already 3.1 raises
                // no property change, yet the entry must still be rewritten to "3.1".
                UpdateEntryText();
                UpdateButtonStates();
            }
        }

        private void SetValueClamped(double newValue)
        {
            // Math.Clamp throws if MinimumValue exceeds MaximumValue, so the bounds must stay
            // ordered.
            newValue = Math.Clamp(newValue, MinimumValue, MaximumValue);
            newValue = RoundToStep(newValue);

            // An equal value fires no propertyChanged callback, so the buttons are refreshed
            // directly, e.g. when plus is clicked at the maximum.
            if (!newValue.Equals(Value))
                Value = newValue;
            else
                UpdateButtonStates();
            
        }

        private void UpdateEntryText()
        {
            _entry?.Text = Value.ToString(CultureInfo.InvariantCulture);
        }

        private void UpdateButtonStates()
        {
            var atMin = Value <= MinimumValue;
            var atMax = Value >= MaximumValue;

            // A button whose template part or tint behavior is missing is left unchanged.
            if (_minusButton != null && _minusTintBehavior != null)
            {
                _minusButton.IsEnabled = !atMin;
                _minusTintBehavior.TintColor = atMin
                    ? ColorTokens.IconsDisabled
                    : ColorTokens.IconsFunctional;
            }

            if (_plusButton != null && _plusTintBehavior != null)
            {
                _plusButton.IsEnabled = !atMax;
                _plusTintBehavior.TintColor = atMax
                    ? ColorTokens.IconsDisabled
                    : ColorTokens.IconsFunctional;
            }
        }


        private static int GetStepDecimalPlaces()
        {
            const double step = 0.1;
            int decimals = 0;
            double multiplier = step;

            // For 0.1 the first multiplication gives 1.0, so the loop runs once and returns 1; a
            // zero or negative step skips the loop and returns 0.
            while (multiplier < 1 && multiplier > 0)
            {
                multiplier *= 10;
                decimals++;

                // Capped at 15 because Math.Round accepts at most 15 fractional digits.
                if (decimals > 15) 
                    break;
            }

            return decimals;
        }

        private static double RoundToStep(double value)
        {
            var decimals = GetStepDecimalPlaces();
        
            // AwayFromZero rounds halves outward: 0.25 becomes 0.3 and -0.25 becomes -0.3.
            return Math.Round(
                value,
                decimals,
                MidpointRounding.AwayFromZero
            );
        }
    }
}
