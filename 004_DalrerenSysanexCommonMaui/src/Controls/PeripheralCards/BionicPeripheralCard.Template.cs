namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

public partial class BionicPeripheralCard
{
    /// <summary>
    /// The card has no XAML: its look is the control template built in code, one fresh tree per
    /// card, whose "ConnectionButton" part OnApplyTemplate picks up.
    /// </summary>
    private void InitializeComponent() => ControlTemplate = new ControlTemplate(CreatePeripheralCardTemplate().LoadTemplate);
}
