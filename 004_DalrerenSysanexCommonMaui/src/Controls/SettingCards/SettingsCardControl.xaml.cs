/*
 * Defines the bindable surface of a settings card: an image, heading, description, switch state,
 * setting value text and two tap commands, each backed by a static BindableProperty with one-way
 * binding. Setting IsSettingValueCard swaps the card's ControlTemplate between two templates
 * looked up in the card's own Resources.
 */
using Dalreren.Sysanex.Common.Maui.Utils;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingCards;

public partial class SettingsCardControl
{
    public ImageSource? Source
    {
        get => (ImageSource)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
    
    /// <summary>
    /// The default ImageSource is built once, when the type initializes, and is shared by every
    /// card that leaves Source unset.
    /// </summary>
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source),
          typeof(ImageSource),
          typeof(SettingsCardControl),
          ImageSource.FromFile(BionicIcon.PlaceholderSource),
          BindingMode.OneWay);



    public ICommand CardTappedCommand
    {
        get => (ICommand)GetValue(CardTappedCommandProperty);
        set => SetValue(CardTappedCommandProperty, value);
    }

    public static readonly BindableProperty CardTappedCommandProperty =
        BindableProperty.Create(nameof(CardTappedCommand),
          typeof(ICommand),
          typeof(SettingsCardControl),
          null, BindingMode.OneWay);


    public ICommand SettingValueTappedCommand
    {
        get => (ICommand)GetValue(SettingValueTappedCommandProperty);
        set => SetValue(SettingValueTappedCommandProperty, value);
    }
    
    public static readonly BindableProperty SettingValueTappedCommandProperty =
        BindableProperty.Create(nameof(SettingValueTappedCommand),
          typeof(ICommand),
          typeof(SettingsCardControl),
          null, BindingMode.OneWay);
    
    
    public bool IsSettingValueCard
    {
        get => (bool)GetValue(IsSettingValueCardProperty);
        set => SetValue(IsSettingValueCardProperty, value);
    }

    /// <summary>
    /// BindableObject calls IsSettingValueCardChanged only when the value actually changes, so a
    /// card that stays at the default false keeps whatever ControlTemplate it started with.
    /// </summary>
    public static readonly BindableProperty IsSettingValueCardProperty =
        BindableProperty.Create(nameof(IsSettingValueCard),
          typeof(bool),
          typeof(SettingsCardControl),
          null, BindingMode.OneWay,propertyChanged: IsSettingValueCardChanged);
    
    
    public string Heading
    {
        get => (string)GetValue(HeadingProperty);
        set => SetValue(HeadingProperty, value);
    }

    public static readonly BindableProperty HeadingProperty =
        BindableProperty.Create(nameof(Heading),
          typeof(string),
          typeof(SettingsCardControl),
          null, BindingMode.OneWay);
    
    
    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(nameof(Description),
          typeof(string),
          typeof(SettingsCardControl),
          null, BindingMode.OneWay);
    
    
    public bool IsSwitchOn
    {
        get => (bool)GetValue(IsSwitchOnProperty);
        set => SetValue(IsSwitchOnProperty, value);
    }
    
    /// <summary>
    /// With OneWay binding the switch state flows only from the bound source into the card, never
    /// back to it.
    /// </summary>
    public static readonly BindableProperty IsSwitchOnProperty =
        BindableProperty.Create(nameof(IsSwitchOn),
        typeof(bool),
        typeof(SettingsCardControl),
        null, BindingMode.OneWay);


    public string SettingValue
    {
        get => (string)GetValue(SettingValueProperty);
        set => SetValue(SettingValueProperty, value);
    }

    public static readonly BindableProperty SettingValueProperty =
        BindableProperty.Create(nameof(SettingValue),
        typeof(string),
        typeof(SettingsCardControl),
        null, BindingMode.OneWay);


    private static void IsSettingValueCardChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callback is static and shared by every instance, so it recovers the owning card from
        // bindable, and any other bindable is ignored.
        var settingsCardControl = bindable as SettingsCardControl;
        if (settingsCardControl != null)
        {
            // True selects SettingValueCardTemplate and false selects DefaultCardTemplate; the
            // Resources indexer throws if the chosen key is not present.
            settingsCardControl.ControlTemplate = (bool)newValue
                ? (ControlTemplate)settingsCardControl.Resources["SettingValueCardTemplate"]
                : (ControlTemplate)settingsCardControl.Resources["DefaultCardTemplate"];
        }
    }

    public SettingsCardControl()
    {
        // Builds the content declared in the companion XAML for this partial class.
        InitializeComponent();
    }
}
