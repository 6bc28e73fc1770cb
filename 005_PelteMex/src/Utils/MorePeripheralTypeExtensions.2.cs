/*
 * Maps a PeripheralType to the device variable names and report names to check, and to a minimum
 * supported firmware version. Navii has both variables and reports, while PowerKnee has variables
 * and a minimum version. Types not named in a switch get an empty list or the version "0".
 */
using System.Collections.Generic;
using System.Linq;

namespace PelteMex.Utils;

public static class MorePeripheralTypeExtensions
{
    private static readonly List<string> NaviiVariables =
    [
        "KNEE_STANCE_FLEXION_LEVEL_GROUND",
        "KNEE_STANCE_FLEXION_STAIRS_AND_RAMPS",
        "KNEE_SITTING_DOWN_RESISTANCE",
        "KNEE_STANCE_EXTENSION",
        "KNEE_SWING_INITIATION_MOMENT_POINT",
        "KNEE_FLEXION_TARGET_ANGLE",
        "KNEE_SWING_EXTENSION_LEVEL_GROUND",
        "KNEE_SWING_EXTENSION_STAIRS_AND_RAMPS",
        "KNEE_TERMINAL_SWING_POINT",
        "KNEE_TERMINAL_SWING_RESISTANCE",
        "KNEE_STABILITY_FEATURE_HOLD_AT_LIFT",
        "KNEE_STABILITY_FEATURE_HOLD_AT_HEELSTRIKE",
        "KNEE_BIKEMODE_FEEDBACK",
        "BASE_FEEDBACK_MODE",
        "BASE_BATTERY_LEVEL"
    ];

    private static readonly List<string> NaviiReports =
    [
        "RKN_FATAL_LOG",
        "RKN_BIOMETRIC_STATS",
        "RKN_EVENT_LOG_REPORT"
    ];

    private static readonly List<string> PowerKneeVariables =
    [
        "POWER_KNEE_AMPUTATION_TYPE",
        "POWER_KNEE_SA_MODE"
    ];

    /// <summary>
    /// For Navii with validationStep true, a new list without BASE_BATTERY_LEVEL is returned.
    /// Otherwise the static list itself is returned, so a caller that modifies it changes the
    /// result of later calls.
    /// </summary>
    public static List<string> VariablesToCheck(this Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType peripheralType,
        bool validationStep = false)
    {
        return peripheralType switch
        {
            Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType.Navii =>
                validationStep ? NaviiVariables.Except(["BASE_BATTERY_LEVEL"]).ToList() : NaviiVariables,
            Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType.PowerKnee => PowerKneeVariables,
            _ => []
        };
    }

    /// <summary>
    /// Only Navii has reports; every other type gets a new empty list.
    /// </summary>
    public static List<string> ReportsToCheck(this Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType peripheralType)
    {
        return peripheralType switch
        {
            Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType.Navii => NaviiReports,
            _ => []
        };
    }

    /// <summary>
    /// The dotted version is turned into a number by removing the dots: "03.00.003" becomes
    /// "0300003" and parses to 300003, while the default "0" gives 0. The text and the number are
    /// returned together.
    /// </summary>
    public static (string, int) SupportedMinimumVersion(this Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType peripheralType)
    {
        var version = peripheralType switch
        {
            Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType.PowerKnee => "03.00.003",
            _ => "0"
        };
        var versionNumber = int.Parse(version.Replace(".", ""));
        return (version, versionNumber);
    }
}
