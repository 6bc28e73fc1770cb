/*
 * A MAUI view holding one bindable peripheral-setting item, which its XAML markup, loaded in the
 * constructor, can display.
 */
using Nalu;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public partial class PeripheralSettingControl : ViewBox
{
	/// <summary>
	/// One-way by default, so setting Item here never writes back to the binding source.
	/// </summary>
	public static readonly BindableProperty ItemProperty = BindableProperty.Create(
		nameof(Item),
		typeof(IPeripheralSettingItem),
		typeof(PeripheralSettingControl),
		defaultBindingMode: BindingMode.OneWay);

	public IPeripheralSettingItem Item
	{
		get => (IPeripheralSettingItem)GetValue(ItemProperty);
		set => SetValue(ItemProperty, value);
	}

	public PeripheralSettingControl()
	{
		InitializeComponent();
	}
}
