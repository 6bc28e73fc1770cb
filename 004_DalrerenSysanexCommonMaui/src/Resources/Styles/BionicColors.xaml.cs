/*
 * Code-behind for a XAML-defined resource dictionary.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

public partial class BionicColors : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public BionicColors()
    {
        // Loads the entries declared in the paired XAML markup.
        InitializeComponent();
    }
}
