using Dalreren.Sysanex.Common.Constants;

using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dalreren.Sysanex.Common.Models.Peripherals
{
    public static partial class PeripheralTypeExtensions
    {
        #region "Regex"
        /// <summary>
        /// Order matters in FromSerial: the Navii and Power Knee patterns are checked before these
        /// Rheo ranges.
        /// </summary>
        [GeneratedRegex(@"^(?:HF)?3[45][0-9]{4}$")] // Rheo 3 serial number
        private static partial Regex Rheo3Regex();
        [GeneratedRegex(@"^(?:HF)?36[0-9]{4}$")] // RheoXC serial number
        private static partial Regex RheoXCRegex();
        [GeneratedRegex(@"^(?:HF)?3[78][0-9]{4}$")] // RheoWP serial numbers
        private static partial Regex RheoWPRegex();
        /// <summary>
        /// For example 141100 fails and 141100+100 = 141200 matches; 74xxxx is always Navii.
        /// </summary>
        [GeneratedRegex(@"^(?:HF)?((141[1-9][0-9]{2})|(74[0-9]{4}))$")] // Note the start is {1-9}. There are no PK with 0 Gear output serial numbers
        private static partial Regex NaviiRegex();
        [GeneratedRegex(@"^(?:HF)?((52[0-9]{4})|(51[1-9][0-9]{3})|(151[1-9][0-9]{2}))$")] // Note the start is {1-9}. There are no PK with 0 Gear output serial numbers
        private static partial Regex PowerKneeRegex();
        [GeneratedRegex(@"^(?:HF)?((20[3-9][0-9]{3})|(22[0-9]{4})|(39[0-9]{4}))$")]
        private static partial Regex ProprioRegex();

        #endregion

        /// <summary>
        /// Utility that attempts to determine the 'correct' peripheral type from the serial number. Null returns "Unknown".
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static PeripheralType FromSerial(string serialNumber)
        {
            // Null gives Unknown without running any pattern; every pattern needs an exact
            // full-string match.
            if (serialNumber == null)
                return PeripheralType.Unknown;

            if (NaviiRegex().IsMatch(serialNumber))
                return PeripheralType.Navii;

            if (PowerKneeRegex().IsMatch(serialNumber))
                return PeripheralType.PowerKnee;

            if (Rheo3Regex().IsMatch(serialNumber))
                return PeripheralType.Rheo3;

            if (RheoWPRegex().IsMatch(serialNumber))
                return PeripheralType.RheoWP;

            if (RheoXCRegex().IsMatch(serialNumber))
                return PeripheralType.RheoXC;

            if (ProprioRegex().IsMatch(serialNumber))
                return PeripheralType.Proprio;

            return PeripheralType.Unknown;
        }

        public static PeripheralType FromPeripheral(this Peripheral peripheral)
        {
            return PeripheralTypeExtensions.FromSerial(peripheral.Id);
        }

        /// <summary>
        /// Validates the peripheral type of a serial number
        /// </summary>
        /// <param name="type"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static bool IsValidSerial(this PeripheralType type, string serialNumber)
        {
            // An Unknown serial counts as valid only for PeripheralType.Unknown.
            var serialType = PeripheralTypeExtensions.FromSerial(serialNumber);

            return serialType == type;
        }



        /// <summary>
        /// Get the consumer readable marketing name for a peripheral type
        /// </summary>
        /// <param name="type">Api.Providers.Dalreren.PeripheralType</param>
        /// <returns></returns>
        public static string AsTrademarkName(this PeripheralType type)
        {
            return type switch
            {
                PeripheralType.Proprio => "Proprio Foot®",
                PeripheralType.RheoWP => "Rheo Knee®",
                PeripheralType.RheoXC => "Rheo Knee® XC",
                PeripheralType.Rheo3 => "Rheo Knee®",
                PeripheralType.PowerKnee => "Power Knee™",
                PeripheralType.Navii => "Navii®",
                _ => "Unknown",
            };
        }

        public static string AsConstantString(this PeripheralType peripheralType)
        {
            // All Rheo variants share one constant name; Unknown throws.
            return peripheralType switch
            {
                PeripheralType.Rheo3 or PeripheralType.RheoXC or PeripheralType.RheoWP => "RHEO_KNEE",
                PeripheralType.Navii => "RHEO_KNEE4",
                PeripheralType.PowerKnee => "POWER_KNEE",
                PeripheralType.Proprio => "PROPRIO_FOOT",
                _ => throw new ArgumentOutOfRangeException(nameof(peripheralType), peripheralType, null)
            };
        }

        public static DeviceAppInfo AsConstantsDeviceAppInfo(this PeripheralType peripheralType, string firmwareRevision)
        {
            // Navii is looked up under the Rheo3 constant name, as in Peripheral.
            var constant = peripheralType == PeripheralType.Navii
                ? PeripheralType.Rheo3.AsConstantString()
                : peripheralType.AsConstantString();

            return BionicConstants.GetDeviceAppInfo(constant, firmwareRevision);
        }
    }
}
