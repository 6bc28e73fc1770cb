/*
 * Code-behind for a BionicButton subclass whose appearance is declared in its XAML markup.
 */
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;
using Dalreren.Sysanex.Common.Maui.Utils;
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardButton : BionicButton
{
	/// <summary>
	/// InitializeComponent builds the XAML-declared content while the button is constructed.
	/// </summary>
	public PeripheralActionCardButton() => InitializeComponent();
}
