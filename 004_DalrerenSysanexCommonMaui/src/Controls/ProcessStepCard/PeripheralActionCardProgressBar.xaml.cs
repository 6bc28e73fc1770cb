/*
 * Code-behind for a MAUI control; its constructor loads the layout from the paired XAML markup.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardProgressBar
{
    public PeripheralActionCardProgressBar()
    {
        InitializeComponent();
    }
}
