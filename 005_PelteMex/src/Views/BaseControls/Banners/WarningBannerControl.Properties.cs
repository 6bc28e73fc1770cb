/*
 * Exposes the banner's title, message and icon as string properties that keep no fields of their
 * own. Each getter and setter goes straight to the bindable value store, so bindings and change
 * notification see every assignment.
 */
namespace PelteMex
{
	namespace Views
	{
		namespace BaseControls
		{
			namespace Banners
			{
				public partial class WarningBannerControl
					: global::Microsoft.Maui.Controls.ContentView
				{
					public string Title
					{
						get
						{
							// Returns null until a value is set, because the property is
							// registered with default(string).
							return (string) base.GetValue ( TitleProperty );
						}
						set
						{
							base.SetValue ( TitleProperty, value );
						}
					}
					public string Message
					{
						get
						{
							return (string) base.GetValue ( MessageProperty );
						}
						set
						{
							base.SetValue ( MessageProperty, value );
						}
					}
					public string Icon
					{
						get
						{
							return (string) base.GetValue ( IconProperty );
						}
						set
						{
							base.SetValue ( IconProperty, value );
						}
					}
					public WarningBannerControl ( )
					{
						// Builds the control's XAML-defined content.
						InitializeComponent ( );
					}
				}
			}
		}
	}
}
