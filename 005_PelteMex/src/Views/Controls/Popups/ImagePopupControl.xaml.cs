namespace PelteMex.Views.Controls.Popups;

public partial class ImagePopupControl : ContentView
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(ImagePopupControl), false, BindingMode.TwoWay);

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ImagePopupControl), null, BindingMode.OneWay);

    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(ImagePopupControl), null, BindingMode.OneWay);

    /// <summary>
    /// The image's public id in the hosted library; the popup shows it through CloudinaryImageControl.
    /// </summary>
    public static readonly BindableProperty ImageNameProperty = BindableProperty.Create(nameof(ImageName), typeof(string), typeof(ImagePopupControl), null, BindingMode.OneWay);

    /// <summary>
    /// Bound TwoWay to the inner PopupControl, so closing the popup there flows back here.
    /// </summary>
    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string ImageName
    {
        get => (string)GetValue(ImageNameProperty);
        set => SetValue(ImageNameProperty, value);
    }

    public ImagePopupControl()
    {
        InitializeComponent();
    }

    public void Open()
    {
        IsOpen = true;
    }
}
