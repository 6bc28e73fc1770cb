/*
 * Backs a templated settings card. The Heading and Description properties copy each new value into
 * HeadingLabel or DescriptionLabel and show that label only when the text is non-empty.
 * CardTappedCommand stores the command to run on a tap.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingCards;
public partial class SettingsCardControl : TemplatedView
{
	#region BindableProperties
    public static readonly BindableProperty HeadingProperty =
    BindableProperty.Create(
        nameof(Heading),
        typeof(string),
        typeof(SettingsCardControl),
        defaultValue: string.Empty,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            // MAUI runs this callback only when the value changes, so the default empty heading
            // never reaches it; setting "Display" shows the label and setting "" hides it again.
            var control = (SettingsCardControl)bindable;
            control.HeadingLabel.Text = (string)newValue;
            control.HeadingLabel.IsVisible = !string.IsNullOrEmpty((string)newValue);
        });

    public static readonly BindableProperty DescriptionProperty =
    BindableProperty.Create(
        nameof(Description),
        typeof(string),
        typeof(SettingsCardControl),
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (SettingsCardControl)bindable;
            control.DescriptionLabel.Text = (string)newValue;
            control.DescriptionLabel.IsVisible = !string.IsNullOrEmpty((string)newValue);
        });

	public static readonly BindableProperty CardTappedCommandProperty =
	BindableProperty.Create(
        nameof(CardTappedCommand),
        typeof(ICommand),
        typeof(SettingsCardControl),
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = (SettingsCardControl)bindable;
            // Writes back the value just stored; SetValue with an equal value raises no further
            // change, so the callback does not recurse.
            control.CardTappedCommand = (ICommand)newValue;
        });
	#endregion
	#region Properties
	public string Heading
	{
		get => (string)GetValue(HeadingProperty);
		set => SetValue(HeadingProperty, value);
	}

	public string Description
	{
		get => (string)GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	public virtual ICommand CardTappedCommand
	{
		get => (ICommand)GetValue(CardTappedCommandProperty);
		set => SetValue(CardTappedCommandProperty, value);
	}
	#endregion

	public SettingsCardControl()
	{
		InitializeComponent();

		// Bindings on this control that have no explicit Source resolve against the control itself
		// rather than an inherited context.
		BindingContext = this;
	}
}
