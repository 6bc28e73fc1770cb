/*
 * Partial ResourceDictionary whose entries are defined in its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
	public partial class Buttons : ResourceDictionary
	{
		public Buttons()
		{
			// Loads the XAML-defined entries into this dictionary on construction.
			InitializeComponent();
		}
	}
}
