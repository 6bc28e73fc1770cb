/*
 * Copies whatever is assigned to the bindable Context property into this view's BindingContext, so
 * child bindings resolve against the most recently assigned firmware context.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.FirmwareInformations;

/// <summary>
/// ContentView that exposes a peripheral firmware context as its binding context.
/// </summary>
public class PeripheralFirmwareProvider : ContentView
{
    /// <summary>
    /// The default is null, and the change callback only runs when a new value is set, so
    /// BindingContext is left untouched until Context is first assigned.
    /// </summary>
    public static readonly BindableProperty ContextProperty =
        BindableProperty.Create(
            nameof(Context),
            typeof(PeripheralFirmwareContext),
            typeof(PeripheralFirmwareProvider),
            defaultValue: default(PeripheralFirmwareContext),
            propertyChanged: OnContextChanged);

    public PeripheralFirmwareContext Context
    {
        get => (PeripheralFirmwareContext)GetValue(ContextProperty);
        set => SetValue(ContextProperty, value);
    }

    private static void OnContextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is PeripheralFirmwareProvider provider)
        {
            // A null assignment is copied too, which clears the context seen by the children.
            provider.BindingContext = newValue;
        }
    }
}
