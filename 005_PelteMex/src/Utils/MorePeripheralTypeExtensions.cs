/*
 * Gives per-peripheral-type lists of variable and report names to check, plus a minimum supported
 * version. NAVII and POWER_KNEE have fixed lists, and every other type gets empty or zero results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Utils;

public static class MorePeripheralTypeExtensions
{
    private static readonly List<string> NaviiVariables = new()
    {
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
    };


    private static readonly List<string> NaviiReports = new()
    {
        "RKN_FATAL_LOG",
        "RKN_BIOMETRIC_STATS",
        "RKN_EVENT_LOG_REPORT"
    };


    private static readonly List<string> PowerKneeVariables = new()
    {
        "POWER_KNEE_AMPUTATION_TYPE",
        "POWER_KNEE_SA_MODE"
    };

    /// <summary>
    /// With validationStep set, NAVII gets a new list without BASE_BATTERY_LEVEL; otherwise the
    /// static list itself is returned, so changes a caller makes to it persist for later calls.
    /// Other types get a new empty list.
    /// </summary>
    public static List<string> VariablesToCheck(this PeripheralType peripheralType, bool validationStep = false)
    {
        return peripheralType switch
        {
            PeripheralType.NAVII => validationStep ? NaviiVariables.Except(["BASE_BATTERY_LEVEL"]).ToList() : NaviiVariables,
            PeripheralType.POWER_KNEE => PowerKneeVariables,
            _ => new List<string>(),
        };
    }

    public static List<string> ReportsToCheck(this PeripheralType peripheralType)
    {
        return peripheralType switch
        {
            PeripheralType.NAVII => NaviiReports,
            _ => new List<string>(),
        };
    }

    public static (string, int) SupportedMinimumVersion(this PeripheralType peripheralType)
    {
        string min_string = peripheralType switch
        {
            PeripheralType.POWER_KNEE => "03.00.003",
            _ => "0"
        };

        // The numeric form drops the dots and parses the rest: "03.00.003" becomes "0300003",
        // which is 300003, and "0" gives 0.
        int min_number = int.Parse(min_string.Replace(".", ""));

        return (min_string, min_number);
    }
}
