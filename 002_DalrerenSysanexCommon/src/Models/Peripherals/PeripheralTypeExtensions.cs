using System.Text.RegularExpressions;

using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Models.Peripherals;

public static partial class PeripheralTypeExtensions
{
    /// <summary>
    /// Each pattern is anchored, case-sensitive and takes six digits after an optional upper-case
    /// "HF" prefix, so "HF341234" and "351234" both match Rheo3 but "hf341234" matches nothing.
    /// </summary>
    [GeneratedRegex(@"^(?:HF)?3[45][0-9]{4}$")]
    private static partial Regex Rheo3Regex();
    [GeneratedRegex(@"^(?:HF)?36[0-9]{4}$")]
    private static partial Regex RheoXCRegex();
    [GeneratedRegex(@"^(?:HF)?3[78][0-9]{4}$")]
    private static partial Regex RheoWPRegex();
    /// <summary>
    /// Navii takes either 141 followed by a digit from 1 to 9 and two more digits, or 74 followed
    /// by any four digits.
    /// </summary>
    [GeneratedRegex(@"^(?:HF)?((141[1-9][0-9]{2})|(74[0-9]{4}))$")]
    private static partial Regex NaviiRegex();

    /// <summary>
    /// FromSerial stops at the first pattern that matches. These patterns don't overlap, so their
    /// order only matters if a new pattern overlaps one of them.
    /// </summary>
    [GeneratedRegex(@"^(?:HF)?((52[0-9]{4})|(51[1-9][0-9]{3})|(151[1-9][0-9]{2}))$")]
    private static partial Regex PowerKneeRegex();
    [GeneratedRegex(@"^(?:HF)?((20[3-9][0-9]{3})|(22[0-9]{4})|(39[0-9]{4}))$")]
    private static partial Regex ProprioRegex();

    /// <summary>
    /// Gets the peripheral type based on the serial number.
    /// This does not support all peripheral types.
    /// </summary>
    /// <param name="serialNumber">The serial number to check.</param>
    /// <returns>
    /// The peripheral type based on the serial number.
    /// </returns>
    public static PeripheralType FromSerial(string? serialNumber) =>
        serialNumber switch
        {
            not null when NaviiRegex().IsMatch(serialNumber)
                => PeripheralType.Navii,
            not null when PowerKneeRegex().IsMatch(serialNumber)
                => PeripheralType.PowerKnee,
            not null when Rheo3Regex().IsMatch(serialNumber)
                => PeripheralType.Rheo3,
            not null when RheoWPRegex().IsMatch(serialNumber)
                => PeripheralType.RheoWP,
            not null when RheoXCRegex().IsMatch(serialNumber)
                => PeripheralType.RheoXC,
            not null when ProprioRegex().IsMatch(serialNumber)
                => PeripheralType.ProprioFoot,
            _ => PeripheralType.Unknown
        };

    /// <summary>
    /// Gets the peripheral type based on the serial number of the peripheral.
    /// This does not support all peripheral types.
    /// </summary>
    /// <param name="peripheral">The peripheral to check.</param>
    /// <returns>
    /// The peripheral type of the specified peripheral.
    /// </returns>
    public static PeripheralType FromPeripheral(Peripheral peripheral) =>
        FromSerial(peripheral.Id);

    /// <summary>
    /// Determines whether the specified serial number matches the given peripheral type.
    /// This does not support all peripheral types.
    /// </summary>
    /// <param name="type">The peripheral type to check against.</param>
    /// <param name="serialNumber">The serial number to check.</param>
    /// <returns>
    /// <c>true</c> if the serial number matches the peripheral type; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsValidSerial(this PeripheralType type, string serialNumber) =>
        FromSerial(serialNumber) == type;

    /// <summary>
    /// Rheo3 and RheoWP get the same display name, so this string can't be mapped back to a type.
    /// Unknown returns "Unknown" instead of throwing.
    /// </summary>
    public static string AsTrademarkName(this PeripheralType type) =>
        type switch
        {
            PeripheralType.ProprioFoot => "Proprio Foot®",
            PeripheralType.RheoWP => "Rheo Knee®",
            PeripheralType.RheoXC => "Rheo Knee® XC",
            PeripheralType.Rheo3 => "Rheo Knee®",
            PeripheralType.PowerKnee => "Power Knee™",
            PeripheralType.Navii => "Navii®",
            _ => "Unknown",
        };

    /// <summary>
    /// All three Rheo variants share one constant. Unknown, or any other unlisted type, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string AsConstantString(this PeripheralType peripheralType) =>
        peripheralType switch
        {
            PeripheralType.Rheo3 => "RHEO_KNEE",
            PeripheralType.RheoXC => "RHEO_KNEE",
            PeripheralType.RheoWP => "RHEO_KNEE",
            PeripheralType.Navii => "RHEO_KNEE4",
            PeripheralType.PowerKnee => "POWER_KNEE",
            PeripheralType.ProprioFoot => "PROPRIO_FOOT",
            _ => throw new ArgumentOutOfRangeException(nameof(peripheralType), peripheralType, null)
        };

    /// <summary>
    /// Unknown throws here too, through AsConstantString.
    /// </summary>
    public static DeviceAppInfo AsConstantsDeviceAppInfo(this PeripheralType peripheralType, string firmwareRevision)
    {
        string constant;
        // Navii looks up app info under Rheo3's constant, not under its own "RHEO_KNEE4".
        if (peripheralType == PeripheralType.Navii)
        {
            constant = PeripheralType.Rheo3.AsConstantString();
        }
        else
        {
            constant = peripheralType.AsConstantString();
        }

        return BionicConstants.GetDeviceAppInfo(constant, firmwareRevision);
    }

    /// <summary>
    /// Returns the regular expression pattern associated with the specified peripheral type.
    /// </summary>
    /// <param name="type">The peripheral type for which to retrieve the regex pattern.</param>
    /// <returns>
    /// A <see cref="System.Text.RegularExpressions.Regex"/> instance representing the pattern for the specified peripheral type.
    /// </returns>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Thrown when the specified peripheral type is not supported.
    /// </exception>
    public static Regex AsRegex(this PeripheralType type) =>
        type switch
        {
            PeripheralType.Rheo3 => Rheo3Regex(),
            PeripheralType.RheoXC => RheoXCRegex(),
            PeripheralType.RheoWP => RheoWPRegex(),
            PeripheralType.Navii => NaviiRegex(),
            PeripheralType.PowerKnee => PowerKneeRegex(),
            PeripheralType.ProprioFoot => ProprioRegex(),
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Invalid peripheral type"),
        };
}
