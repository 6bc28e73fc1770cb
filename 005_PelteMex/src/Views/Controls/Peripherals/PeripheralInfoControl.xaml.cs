/*
 * Hosts a peripheral model in a reusable MAUI view by exposing it as a bindable property that a
 * parent page can bind.
 */
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Models.Views.Controls;

namespace PelteMex.Views.Controls.Peripherals;

public partial class PeripheralInfoControl : ContentView
{
    public PeripheralInfoControl()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Defaults to null and flows one way, from the binding source into the control.
    /// </summary>
    public static readonly BindableProperty PeripheralViewProperty = BindableProperty.Create(
        propertyName: nameof(PeripheralView),
        returnType: typeof(PeripheralView),
        declaringType: typeof(PeripheralInfoControl),
        defaultValue: null,
        defaultBindingMode: BindingMode.OneWay);

    public PeripheralView PeripheralView
    {
        // Going through GetValue and SetValue lets bindings and styles supply the value.
        get => (PeripheralView)GetValue(PeripheralViewProperty);
        set => SetValue(PeripheralViewProperty, value);
    }
}
