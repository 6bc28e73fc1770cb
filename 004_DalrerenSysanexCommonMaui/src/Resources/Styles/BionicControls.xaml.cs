/*
 * Code-behind for a MAUI resource dictionary whose entries come from its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

public partial class BionicControls : ResourceDictionary
{
	public BionicControls()
	{
		// Loads the XAML-declared resources into this dictionary.
		InitializeComponent();
	}
}
