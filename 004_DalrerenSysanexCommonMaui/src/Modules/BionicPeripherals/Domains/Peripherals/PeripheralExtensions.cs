using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

/// <summary>
/// Extension methods for peripheral domain operations.
/// </summary>
public static class PeripheralExtensions
{
    /// <summary>
    /// Maps a peripheral to its corresponding PeripheralType enum value.
    /// </summary>
    /// <param name="peripheral">The peripheral to map.</param>
    /// <returns>The corresponding PeripheralType.</returns>
    public static PeripheralType MapToPeripheralType(this Common.Models.Peripherals.Peripheral peripheral)
    {
        // The type match ignores case. A null or unlisted type maps to Unknown rather than
        // throwing, and only RHEO goes on to inspect the model.
        return peripheral.Type switch
        {
            // Knees
            not null when peripheral.Type.Equals("RHEO", StringComparison.OrdinalIgnoreCase) => peripheral.MapToRheoPeripheralType(),

            // Unity Insole Peripheral
            not null when peripheral.Type.Equals("PROPRIO", StringComparison.OrdinalIgnoreCase) => PeripheralType.Proprioceptive,

            // Unity Power Hub
            not null when peripheral.Type.Equals("POWER", StringComparison.OrdinalIgnoreCase) => PeripheralType.PowerHub,

            // Unknown
            _ => PeripheralType.Unknown
        };
    }

    /// <summary>
    /// Maps a knee peripheral to its corresponding PeripheralType enum value.
    /// </summary>
    /// <param name="peripheral">The peripheral to map.</param>
    /// <returns>The corresponding PeripheralType.</returns>
    internal static PeripheralType MapToRheoPeripheralType(this Common.Models.Peripherals.Peripheral peripheral)
    {
        // The model match ignores case; for example "xc" gives RheoXC. A null or unlisted
        // model still gives the generic Rheo3, never Unknown.
        return peripheral.Model switch
        {
            // Rheo Knee
            not null when peripheral.Model.Equals("XC", StringComparison.OrdinalIgnoreCase) => PeripheralType.RheoXC,
            not null when peripheral.Model.Equals("WP", StringComparison.OrdinalIgnoreCase) => PeripheralType.RheoWP,
            not null when peripheral.Model.Equals("RKA01", StringComparison.OrdinalIgnoreCase) => PeripheralType.Navii,

            // Other knee models
            _ => PeripheralType.Rheo3
        };
    }
}
