/*
 * Holds the UUIDs of a Bluetooth LE service and its two characteristics, each as a string and as a
 * parsed Guid. CommServiceUUID is written out in full, and the other strings come from
 * MakeBionicUUID. Static initializers run top to bottom, so each Guid comes after the string it
 * parses.
 */
using System;

namespace Dalreren.Sysanex.Common.Maui.Ble
{
    public static class BionicBleConstants
    {
        public static string CommServiceUUID { get; } = "0000aa00-0000-1000-8000-00805f9b34fb";

        public static Guid CommServiceGuid { get; } = Guid.Parse(CommServiceUUID);

        public static string ServiceUUID { get; } = MakeBionicUUID("aa00");

        public static Guid ServiceGuid { get; } = Guid.Parse(ServiceUUID);

        public static string TxRxCharacteristicUUID { get; } = MakeBionicUUID("aa01");

        public static Guid TxRxCharacteristicGuid { get; } = Guid.Parse(TxRxCharacteristicUUID);

        public static string BulkCharacteristicUUID { get; } = MakeBionicUUID("aa02");

        public static Guid BulkCharacteristicGuid { get; } = Guid.Parse(BulkCharacteristicUUID);

        /// <summary>
        /// Only the length is checked, not that the characters are hex. A wrong length throws
        /// during static initialization. Example: "aa01" gives
        /// "1610aa01-0111-0899-2503-732905714219".
        /// </summary>
        private static string MakeBionicUUID(string fourLetterHexId)
        {
            if (fourLetterHexId == null || fourLetterHexId.Length != 4)
            {
                throw new ArgumentException("Argument must be 4 characters long.");
            }

            return $"1610{fourLetterHexId}-0111-0899-2503-732905714219";
        }
    }
}
