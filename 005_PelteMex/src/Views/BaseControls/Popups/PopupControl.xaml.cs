/*
 * A reusable popup view that exposes an open flag, a title and a content template as bindable
 * properties, so XAML bindings or code can drive it; Open and Close are shortcuts that only flip
 * the flag.
 */
namespace PelteMex.Views.BaseControls.Popups;

public partial class PopupControl : global::Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// No change callback is registered, so setting IsOpen only stores the value and raises the
    /// usual property change; any showing or hiding must come from whatever observes it.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty IsOpenProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("IsOpen", typeof(bool), typeof(PopupControl), null, global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: null);
    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public static readonly global::Microsoft.Maui.Controls.BindableProperty TitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Title", typeof(string), typeof(PopupControl), default(string), global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: null);
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// The content is a template rather than a view instance.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty PopupContentProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("PopupContent", typeof(global::Microsoft.Maui.Controls.DataTemplate), typeof(PopupControl), default(global::Microsoft.Maui.Controls.DataTemplate), global::Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: null);
    public global::Microsoft.Maui.Controls.DataTemplate PopupContent
    {
        get => (global::Microsoft.Maui.Controls.DataTemplate)GetValue(PopupContentProperty);
        set => SetValue(PopupContentProperty, value);
    }


    public PopupControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Calling Open while already open leaves IsOpen true and changes nothing else; Close behaves
    /// the same way in reverse.
    /// </summary>
    public void Open()
    {
        this.IsOpen = true;
    }

    public void Close()
    {
        this.IsOpen = false;
    }
}
