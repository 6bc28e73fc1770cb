/*
 * Builds a resource dictionary of ten spacing sizes keyed Spacing1x through Spacing10x, taking
 * each value from a static class that picks a larger size on tablets.
 */
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Resources.Styles;

public partial class Spacings : ResourceDictionary
{
	public Spacings()
	{
		InitializeComponent();

		// These are set after InitializeComponent, so they replace any markup entries with the
		// same keys; each value is read once here and won't follow a later change of idiom.
		this["Spacing1x"] = SysaNexSpacings.Spacing1x;
		this["Spacing2x"] = SysaNexSpacings.Spacing2x;
		this["Spacing3x"] = SysaNexSpacings.Spacing3x;
		this["Spacing4x"] = SysaNexSpacings.Spacing4x;
		this["Spacing5x"] = SysaNexSpacings.Spacing5x;
		this["Spacing6x"] = SysaNexSpacings.Spacing6x;
		this["Spacing7x"] = SysaNexSpacings.Spacing7x;
		this["Spacing8x"] = SysaNexSpacings.Spacing8x;
		this["Spacing9x"] = SysaNexSpacings.Spacing9x;
		this["Spacing10x"] = SysaNexSpacings.Spacing10x;
	}
}

public static class SysaNexSpacings
{
	/// <summary>
	/// Checked on every property read; every idiom other than Tablet, desktop included, gets the
	/// smaller value.
	/// </summary>
	private static bool IsTablet => (Microsoft.Maui.Devices.DeviceInfo.Current.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Tablet);
	
	/// <summary>
	/// Example: a phone gets 4.0 here and a tablet 8.0.
	/// </summary>
	public static double Spacing1x => IsTablet ? 8.0 : 4.0;
	
	public static double Spacing2x => IsTablet ? 12.0 : 8.0;
	
	public static double Spacing3x => IsTablet ? 16.0 : 12.0;
	
	public static double Spacing4x => IsTablet ? 20.0 : 16.0;
	
	public static double Spacing5x => IsTablet ? 24.0 : 20.0;
	
	public static double Spacing6x => IsTablet ? 32.0 : 24.0;
	
	public static double Spacing7x => IsTablet ? 40.0 : 32.0;
	
	public static double Spacing8x => IsTablet ? 48.0 : 40.0;
	
	public static double Spacing9x => IsTablet ? 60.0 : 48.0;
	
	public static double Spacing10x => IsTablet ? 80.0 : 60.0;
}
