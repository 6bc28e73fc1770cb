/*
 * Resource dictionary whose constructor loads its markup-defined entries through
 * InitializeComponent.
 */
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

public partial class RoundedCurves : ResourceDictionary
{
	public RoundedCurves()
	{
		InitializeComponent();
	}
}
