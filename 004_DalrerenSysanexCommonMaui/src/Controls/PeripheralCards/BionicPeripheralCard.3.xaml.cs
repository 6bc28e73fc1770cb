/*
 * Code-behind for a MAUI content view whose constructor loads its XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralCards;

public partial class BionicPeripheralCard : ContentView
{
    public BionicPeripheralCard()
    {
        InitializeComponent();
    }
}
