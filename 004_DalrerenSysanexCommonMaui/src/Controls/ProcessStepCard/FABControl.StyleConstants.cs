/*
 * Label subclass whose only constructor runs its component initialization step.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardHeader : Label
{
    public PeripheralActionCardHeader()
    {
        InitializeComponent();
    }
}
