/*
 * Defines a content view that exposes a header view, body content and styling values (padding,
 * stroke, shape, background, shadow) as bindable properties, plus an IsExpanded flag and two
 * command properties. The one visual effect tied to the expanded state here is the template's
 * header icon, which is turned to -180 degrees when open and back to 0 when closed. That rotation
 * is requested from the IsExpanded change callback, the Expanding and Collapsing handlers and
 * OnApplyTemplate. All of these go through RotateHeaderIcon, which does nothing until the template
 * has supplied the icon.
 */
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.Expander;
using Brush = Microsoft.Maui.Controls.Brush;
using Image = Microsoft.Maui.Controls.Image;
using LayoutOptions = Microsoft.Maui.Controls.LayoutOptions;

namespace PelteMex.Views.BaseControls.Expanders;

[
    global::Microsoft.Maui.Controls.ContentProperty("ExpanderContent")
]
public partial class ExpanderControl : ContentView
{
    public static readonly BindableProperty ExpanderHeaderProperty = BindableProperty.Create(nameof(ExpanderHeader), typeof(View), typeof(ExpanderControl), default, BindingMode.OneWay);

    public View ExpanderHeader
    {
        get => (View)GetValue(ExpanderHeaderProperty);
        set => SetValue(ExpanderHeaderProperty, value);
    }

    /// <summary>
    /// The default comes from a factory rather than a constant, so each instance computes it from
    /// the device idiom when it needs the default value.
    /// </summary>
    public static readonly BindableProperty HeaderPaddingProperty = BindableProperty.Create(nameof(HeaderPadding), typeof(Thickness), typeof(ExpanderControl), default, BindingMode.OneWay, default(BindableProperty.ValidateValueDelegate), default(BindableProperty.BindingPropertyChangedDelegate), default(BindableProperty.BindingPropertyChangingDelegate), default(BindableProperty.CoerceValueDelegate), new BindableProperty.CreateDefaultValueDelegate(GetHeaderPaddingDefaultValue));

    public Thickness HeaderPadding
    {
        get => (Thickness)GetValue(HeaderPaddingProperty);
        set => SetValue(HeaderPaddingProperty, value);
    }

    public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(Shadow), typeof(ExpanderControl), default, BindingMode.OneWay);

    public Shadow Shadow
    {
        get => (Shadow)GetValue(ShadowProperty);
        set => SetValue(ShadowProperty, value);
    }

    private static object GetHeaderPaddingDefaultValue(BindableObject bindable)
    {
        // A phone gets 16 on every side. Any other idiom, such as a tablet or desktop, gets 24.
        return DeviceInfo.Idiom.Equals(DeviceIdiom.Phone) ? new Thickness(16) : new Thickness(24);
    }

    public static readonly BindableProperty ExpanderContentProperty = BindableProperty.Create(nameof(ExpanderContent), typeof(View), typeof(ExpanderControl), default, BindingMode.OneWay);

    public View ExpanderContent
    {
        get => (View)GetValue(ExpanderContentProperty);
        set => SetValue(ExpanderContentProperty, value);
    }

    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(ExpanderControl), default, BindingMode.OneWay);

    public double StrokeThickness
    {
        get => (double)GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }

    /// <summary>
    /// TwoWay mode lets a change made inside the control flow back to a bound source, and every
    /// change runs IsExpandedChanged.
    /// </summary>
    public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpanderControl), default, BindingMode.TwoWay, default, IsExpandedChanged, default, default);

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    private static void IsExpandedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The nullable cast treats a null new value as collapsed, so true gives -180 while false
        // or null gives 0. The as-cast makes the call a no-op when the bindable is not an
        // ExpanderControl.
        var angle = (bool?)newValue ?? false ? -180 : 0;
        (bindable as ExpanderControl)?.RotateHeaderIcon(angle);
    }

    /// <summary>
    /// Unlike Background, which defaults to null, Stroke defaults to a white brush.
    /// </summary>
    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(ExpanderControl), Brush.White, BindingMode.OneWay);

    public Brush Stroke
    {
        get => (Brush)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public static readonly BindableProperty HeaderIconVerticalPlacementProperty = BindableProperty.Create(nameof(HeaderIconVerticalPlacement), typeof(LayoutOptions), typeof(ExpanderControl), LayoutOptions.Center, BindingMode.OneWay);

    public LayoutOptions HeaderIconVerticalPlacement
    {
        get => (LayoutOptions)GetValue(HeaderIconVerticalPlacementProperty);
        set => SetValue(HeaderIconVerticalPlacementProperty, value);
    }

    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(ExpanderControl), default, BindingMode.OneWay);

    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public static readonly BindableProperty StrokeShapeProperty = BindableProperty.Create(nameof(StrokeShape), typeof(global::Microsoft.Maui.Graphics.IShape), typeof(ExpanderControl), default, BindingMode.OneWay);

    public global::Microsoft.Maui.Graphics.IShape StrokeShape
    {
        get => (global::Microsoft.Maui.Graphics.IShape)GetValue(StrokeShapeProperty);
        set => SetValue(StrokeShapeProperty, value);
    }

    public static readonly BindableProperty OpeningCommandProperty = BindableProperty.Create(nameof(OpeningCommand), typeof(ICommand), typeof(ExpanderControl), default, BindingMode.OneWay);

    public ICommand OpeningCommand
    {
        get => (ICommand)GetValue(OpeningCommandProperty);
        set => SetValue(OpeningCommandProperty, value);
    }

    public static readonly BindableProperty OpenedCommandProperty = BindableProperty.Create(nameof(OpenedCommand), typeof(ICommand), typeof(ExpanderControl), default, BindingMode.OneWay);

    public ICommand OpenedCommand
    {
        get => (ICommand)GetValue(OpenedCommandProperty);
        set => SetValue(OpenedCommandProperty, value);
    }

    public ExpanderControl()
    {
        // Loads the XAML-defined part of the control, including the event wiring declared there.
        InitializeComponent();
    }

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // headerIcon stays null until the template is applied, so a rotation requested earlier is
        // skipped and the current IsExpanded value is applied here.
        headerIcon = (Image)GetTemplateChild("headerIcon");
        // Without this, an IsExpanded value bound or set during construction would leave the icon
        // at its unrotated angle.
        RotateHeaderIcon(IsExpanded ? -180 : 0);
    }

    private void Expanding(object sender, ExpandingAndCollapsingEventArgs e)
    {
        // Sets the expanded angle straight from the event, independent of the IsExpanded callback.
        // Both paths produce the same angle, so running both leaves the same result.
        RotateHeaderIcon(-180);
    }

    private void Collapsing(object sender, ExpandingAndCollapsingEventArgs e)
    {
        // Mirrors Expanding by returning the icon to its resting angle of 0.
        RotateHeaderIcon(0);
    }

    private void RotateHeaderIcon(int angle)
    {
        // Guards calls that arrive before OnApplyTemplate has looked up the icon, and cases where
        // the template has no element with that name.
        if (headerIcon != null)
            headerIcon.Rotation = angle;
    }

    /// <summary>
    /// Cached template part, null until OnApplyTemplate assigns it. The assignment throws if the
    /// named element is not an Image.
    /// </summary>
    Image headerIcon;
}
