/*
 * A MAUI ContentView with bindable properties for a tap command, a title, a switch state and the
 * switch's visibility, which the paired XAML layout can bind to. Each property reads and writes
 * its value through its static BindableProperty, so data bindings and direct assignment share one
 * stored value.
 */
using Microsoft.Maui.Controls.Shapes;
using Dalreren.Sysanex.Common.Maui.Controls.Switches;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard;

public partial class InnerSettingDetailsCardControl : ContentView
{
	#region Bindable Properties

	/// <summary>
	/// The default is null, and one-way binding carries the command only from the source into the
	/// control.
	/// </summary>
	public static readonly BindableProperty CardTappedCommandProperty =
		BindableProperty.Create(
	nameof(CardTappedCommand),
		typeof(ICommand),
			typeof(InnerSettingDetailsCardControl),
			null,
	BindingMode.OneWay);

	public ICommand CardTappedCommand
	{
		get => (ICommand)GetValue(CardTappedCommandProperty);
		set => SetValue(CardTappedCommandProperty, value);
	}

	public static readonly BindableProperty TitleProperty =
		BindableProperty.Create(
			nameof(Title),
 typeof(string),
	typeof(InnerSettingDetailsCardControl),
 null,
	BindingMode.OneWay);

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Two-way, so a value set on this property is also written back to the bound source.
	/// </summary>
	public static readonly BindableProperty IsSwitchOnProperty =
		BindableProperty.Create(
	nameof(IsSwitchOn),
		typeof(bool),
 	typeof(InnerSettingDetailsCardControl),
			null,
			BindingMode.TwoWay);

	public bool IsSwitchOn
	{
		get => (bool)GetValue(IsSwitchOnProperty);
		set => SetValue(IsSwitchOnProperty, value);
	}

	public static readonly BindableProperty IsSwitchVisibleProperty =
 		BindableProperty.Create(
	nameof(IsSwitchVisible),
		typeof(bool),
	typeof(InnerSettingDetailsCardControl),
		null,
		BindingMode.OneWay);

	public bool IsSwitchVisible
	{
		get => (bool)GetValue(IsSwitchVisibleProperty);
		set => SetValue(IsSwitchVisibleProperty, value);
	}

	public InnerSettingDetailsCardControl()
	{
		// InitializeComponent builds the element tree from the paired XAML file.
		InitializeComponent();
	}
	#endregion
}
