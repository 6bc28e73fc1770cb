/*
 * A text input built from a control template, exposing bindable text, error message, hint,
 * validity, enabled, required, return-key and next-focus values. OnApplyTemplate looks up the
 * entry and field-layout parts by name, and OnIsRequiredChanged then links or unlinks the layout's
 * validity to this control's IsValid. The layout is only linked when IsRequired changes after the
 * template has been applied, because before that the layout part is still null.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using PelteMex.Views.BaseControls.InputFields;

namespace PelteMex.Views.Controls.Inputs;

public partial class TextInputControl : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(TextInputControl), null, BindingMode.OneWay);

    public static readonly BindableProperty ErrorMessageProperty =
        BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(TextInputControl), null, BindingMode.OneWay);

    public static readonly BindableProperty HintProperty =
        BindableProperty.Create(nameof(Hint), typeof(string), typeof(TextInputControl), null, BindingMode.OneWay);

    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(TextInputControl), null, BindingMode.OneWay);

    /// <summary>
    /// Declared with new, so it hides the inherited IsEnabled property instead of replacing it;
    /// setting this value does not change the base enabled state.
    /// </summary>
    public static new readonly BindableProperty IsEnabledProperty =
        BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(TextInputControl), true, BindingMode.OneWay);

    /// <summary>
    /// Changes to this property run OnIsRequiredChanged, which adds or removes the validity binding
    /// on the field layout.
    /// </summary>
    public static readonly BindableProperty IsRequiredProperty =
        BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(TextInputControl), null, BindingMode.OneWay,
            propertyChanged: OnIsRequiredChanged);

    public static readonly BindableProperty ReturnTypeProperty =
        BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(TextInputControl), ReturnType.Default, BindingMode.OneWay);

    public static readonly BindableProperty NextEntryProperty =
        BindableProperty.Create(nameof(NextEntry), typeof(VisualElement), typeof(TextInputControl), null, BindingMode.OneWay);

    /// <summary>
    /// Filled in by OnApplyTemplate and null until then.
    /// </summary>
    public Entry TextInputEntry { get; set; }

    public InputFieldLayoutControl TextInputFieldLayout { get; set; }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    public string Hint
    {
        get => (string)GetValue(HintProperty);
        set => SetValue(HintProperty, value);
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    /// <summary>
    /// Only code that uses a TextInputControl reference reaches this property; a VisualElement
    /// reference still uses the inherited one.
    /// </summary>
    public new bool IsEnabled
    {
        get => (bool)GetValue(IsEnabledProperty);
        set => SetValue(IsEnabledProperty, value);
    }

    public bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }

    public VisualElement NextEntry
    {
        get => (VisualElement)GetValue(NextEntryProperty);
        set => SetValue(NextEntryProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    public TextInputControl()
    {
        InitializeComponent();
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The as casts give null if the template has no part with that name or the part has
        // another type, so both properties can stay null.
        TextInputEntry = GetTemplateChild("TextInputEntry") as Entry;
        TextInputFieldLayout = GetTemplateChild("TextInputFieldLayout") as InputFieldLayoutControl;
    }

    private static void OnIsRequiredChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The pattern checks confirm the new value is a bool and the sender is this control type
        // before either is used.
        if (newValue is bool isRequired && bindable is TextInputControl control)
        {
            if (isRequired)
            {
                // TemplatedParent makes this control the binding source, so while the field is
                // required the layout's IsValid follows this control's IsValid.
                control.TextInputFieldLayout?.SetBinding(InputFieldLayoutControl.IsValidProperty,
                    new Binding(nameof(IsValid), source: RelativeBindingSource.TemplatedParent));
                return;
            }

            // A field that is not required drops the link, so the layout's IsValid no longer
            // follows this control.
            control.TextInputFieldLayout?.RemoveBinding(InputFieldLayoutControl.IsValidProperty);
        }
    }
}
