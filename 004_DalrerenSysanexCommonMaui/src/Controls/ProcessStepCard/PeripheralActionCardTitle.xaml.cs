/*
 * Code-behind for a Label-derived card title whose look is defined in its XAML.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardTitle : Label
{
    public PeripheralActionCardTitle()
    {
        InitializeComponent();
    }
}
