namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

/// <summary>
/// The device picture of a peripheral card. It fills the card's image column and is dimmed while
/// the device is not connected.
/// </summary>
public class PeripheralImageControl : ContentView
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(PeripheralImageControl),
            propertyChanged: (bindable, _, newValue) => ((PeripheralImageControl)bindable)._image.Source = newValue as ImageSource);

    public static readonly BindableProperty IsConnectedProperty =
        BindableProperty.Create(nameof(IsConnected), typeof(bool), typeof(PeripheralImageControl), false,
            propertyChanged: (bindable, _, _) => ((PeripheralImageControl)bindable).UpdateConnectionState());

    private readonly Image _image = new() { Aspect = Aspect.AspectFit };

    public PeripheralImageControl()
    {
        Content = _image;
        // The callback does not run for the false default, so the dimmed look is set here.
        UpdateConnectionState();
    }

    public ImageSource? Source
    {
        get => (ImageSource?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public bool IsConnected
    {
        get => (bool)GetValue(IsConnectedProperty);
        set => SetValue(IsConnectedProperty, value);
    }

    private void UpdateConnectionState() => _image.Opacity = IsConnected ? 1 : 0.5;
}
