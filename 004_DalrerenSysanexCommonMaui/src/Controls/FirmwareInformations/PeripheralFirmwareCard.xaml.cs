/*
 * A MAUI content view whose content is declared in paired XAML.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.FirmwareInformations;

public partial class PeripheralFirmwareCard : ContentView
{
	public PeripheralFirmwareCard()
	{
		// Loads the XAML-declared content; skipping it leaves the view empty.
		InitializeComponent();
	}
}
