/*
 * Code-behind for a XAML-defined view; its constructor only loads that markup.
 */
using CommunityToolkit.Maui.Converters;

namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardDescription
{
	public PeripheralActionCardDescription() => InitializeComponent();
}
