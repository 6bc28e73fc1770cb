/*
 * Registers three string bindable properties for the banner control: title, message and icon. Each
 * defaults to null. XAML bindings, styles and the CLR wrappers in the other partial part all read
 * and write values through these fields.
 */
namespace PelteMex.Views.BaseControls.Banners
{
	partial class WarningBannerControl
	{
		/// <summary>
		/// The registered name "Title" matches the wrapper property's name, which lets bindings
		/// resolve the property by name.
		/// </summary>
		public static readonly global::Microsoft.Maui.Controls.BindableProperty TitleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Title", typeof(string), typeof(global::PelteMex.Views.BaseControls.Banners.WarningBannerControl), default(string));
		public static readonly global::Microsoft.Maui.Controls.BindableProperty MessageProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Message", typeof(string), typeof(global::PelteMex.Views.BaseControls.Banners.WarningBannerControl), default(string));
		public static readonly global::Microsoft.Maui.Controls.BindableProperty IconProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("Icon", typeof(string), typeof(global::PelteMex.Views.BaseControls.Banners.WarningBannerControl), default(string));
	}
}
