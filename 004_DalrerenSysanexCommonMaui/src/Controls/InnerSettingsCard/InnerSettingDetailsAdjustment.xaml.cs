/*
 * A templated MAUI view that exposes a bindable, untyped collection named ControlsSource, with its
 * layout coming from the XAML that InitializeComponent loads.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard;

public partial class InnerSettingDetailsAdjustment : TemplatedView
{
    /// <summary>
    /// Defaults to null, and OneWay means changes flow only from the binding source into this view.
    /// </summary>
    public static readonly BindableProperty ControlsSourceProperty = BindableProperty.Create(
        nameof(ControlsSource),
        typeof(IEnumerable),
        typeof(InnerSettingDetailsAdjustment),
        null,
        BindingMode.OneWay);

    public IEnumerable ControlsSource
    {
        // Returns null until a value is set or bound.
        get => (IEnumerable)GetValue(ControlsSourceProperty);
        set => SetValue(ControlsSourceProperty, value);
    }

    public InnerSettingDetailsAdjustment()
    {
        InitializeComponent();
    }
}
