using System;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Ble;

/// <summary>
/// Utility class for keeping track of BLE GUIDs the app uses to communicate with Bionic devices.
/// </summary>
public static class BionicBleConstants
{
    /// <summary>
    /// The UUID of the Dalreren communcation Service.
    /// </summary>
    public static string CommServiceUUID { get; } = "0000aa00-0000-1000-8000-00805f9b34fb";

    /// <summary>
    /// The Guid of the Dalreren communication Service.
    /// </summary>
    public static Guid CommServiceGuid { get; } = Guid.Parse(CommServiceUUID);

    /// <summary>
    /// The UUID of the communication Service containing the characteristic(s).
    /// </summary>
    public static string ServiceUUID { get; } = MakeBionicUUID("aa00");

    /// <summary>
    /// The Guid of the communication Service containing the characteristic(s).
    /// </summary>
    public static Guid ServiceGuid { get; } = Guid.Parse(ServiceUUID);

    /// <summary>
    /// The UUID of the TxRx info Characteristic.
    /// </summary>
    public static string TxRxCharacteristicUUID { get; } = MakeBionicUUID("aa01");

    /// <summary>
    /// The Guid of the TxRx info Characteristic.
    /// </summary>
    public static Guid TxRxCharacteristicGuid { get; } = Guid.Parse(TxRxCharacteristicUUID);

    /// <summary>
    /// The UUID of the Bulk Characteristic.
    /// </summary>
    public static string BulkCharacteristicUUID { get; } = MakeBionicUUID("aa02");

    /// <summary>
    /// The Guid of the Bulk Characteristic.
    /// </summary>
    public static Guid BulkCharacteristicGuid { get; } = Guid.Parse(BulkCharacteristicUUID);

    /// <summary>
    /// Builds a UUID on the app's fixed base, so "aa01" gives
    /// "1610aa01-0111-0899-2503-732905714219". Only the length is checked, so callers must pass hex
    /// digits. Otherwise Guid.Parse in the property initializers throws while the type initializes.
    /// </summary>
    private static string MakeBionicUUID(string fourLetterHexId)
    {
        // A null argument is also rejected with ArgumentException, not ArgumentNullException.
        if (fourLetterHexId is null || fourLetterHexId.Length != 4)
        {
            throw new ArgumentException("Argument must be 4 characters long.");
        }

        return $"1610{fourLetterHexId}-0111-0899-2503-732905714219";
    }
}
