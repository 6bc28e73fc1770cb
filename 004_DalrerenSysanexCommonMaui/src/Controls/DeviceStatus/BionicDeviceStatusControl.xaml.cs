/*
 * Shows a device's connection status by switching a templated border between the "Connected" and
 * "Disconnected" visual states whenever the bindable IsConnected flag changes. The border is found
 * once the control template is applied, and every state change goes through it.
 */
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.DeviceStatus;

public partial class BionicDeviceStatusControl : TemplatedView
{
    private Border _bionicDeviceStatusBorder;

    /// <summary>
    /// Defaults to false and binds two-way by default, so a bound source also receives values set
    /// on the control.
    /// </summary>
    public static readonly BindableProperty IsConnectedProperty =
        BindableProperty.Create(nameof(IsConnected), typeof(bool), typeof(BionicDeviceStatusControl),
            false, BindingMode.TwoWay, null, OnIsConnectedChanged);

    public bool IsConnected
    {
        get => (bool)GetValue(IsConnectedProperty);
        set => SetValue(IsConnectedProperty, value);
    }

    private static void OnIsConnectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var status = (bool)newValue ? "Connected" : "Disconnected";

        if (bindable is BionicDeviceStatusControl control)
        { control.ApplyVisualState(status); }
    }


    public BionicDeviceStatusControl()
    {
        InitializeComponent();
        ApplyVisualState("Disconnected");
    }

    protected override void OnApplyTemplate()
    { 
        base.OnApplyTemplate();
        // The `as` cast yields null if the template has no Border with this name.
        _bionicDeviceStatusBorder = GetTemplateChild("BionicDeviceStatusBorder") as Border;
    }

    private void ApplyVisualState(string visualState)
    {
        VisualStateManager.GoToState(_bionicDeviceStatusBorder, visualState);
    }
}
