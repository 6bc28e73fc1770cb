/*
 * A content view for a check box with a label, exposing its text, checked state, text colour, font
 * family and font size as bindable properties so callers can set or bind them; each property is a
 * plain wrapper over GetValue and SetValue on its static BindableProperty field.
 */
using System.ComponentModel;

using Dalreren.Sysanex.Common.Maui.Controls.Checkboxes;

namespace PelteMex.Views.BaseControls.CheckBoxes;

public partial class CheckBoxControl : ContentView
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBoxControl), defaultBindingMode: BindingMode.OneWay);
    /// <summary>
    /// One-way is the default binding mode, so a bound IsChecked flows only from the source into
    /// the control and the control never writes it back.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBoxControl), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBoxControl), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(CheckBoxControl), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CheckBoxControl), defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// InitializeComponent builds the content declared in the view's XAML, which has to exist
    /// before the view is shown.
    /// </summary>
    public CheckBoxControl() => InitializeComponent();

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public string FontFamily
    {
        get => (string)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    /// <summary>
    /// The type converter lets a font size written as a string in XAML be turned into the double
    /// this property stores.
    /// </summary>
    [TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }
}
