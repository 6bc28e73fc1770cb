using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

/// <summary>
/// Constants for Bionic Peripheral Variables.
/// </summary>
public static class PeripheralVariableConstants
{
    /// <summary>
    /// Resolved through BionicConstants on every access rather than stored.
    /// </summary>
    public static Constant PassCode => BionicConstants.Instance.GetConstant("VAR.BASE_DIS_BONDING_PASSCODE");
}
