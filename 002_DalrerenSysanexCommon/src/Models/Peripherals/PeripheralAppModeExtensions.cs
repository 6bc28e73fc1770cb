/*
 * Converts between firmware app-mode constant names and the PeripheralAppMode enum in both
 * directions. The mapping is one-to-one except for the wireless bootloader, which has two names: a
 * Proprio one and a shared one. Turning a mode back into a name therefore also needs the
 * peripheral type.
 */
using System;

namespace Dalreren.Sysanex.Common.Models.Peripherals
{
    public static class PeripheralAppModeExtensions
    {
        /// <summary>
        /// Map a string to a mode supported internally
        /// </summary>
        /// <param name="appMode">constant string name</param>
        /// <returns></returns>
        public static PeripheralAppMode FromConstantString(string appMode)
        {
            // The match is exact and case-sensitive. Any unlisted name, including a differently
            // cased one, gives Unknown, and AsConstantString then rejects Unknown.
            return appMode switch
            {
                "HOST_MAIN_APP" => PeripheralAppMode.Main,
                "HOST_BOOTLOADER" => PeripheralAppMode.Bootloader,
                "HOST_DIAGNOSTIC_APP" => PeripheralAppMode.Diagnostic,
                "PROPRIO_WIRELESS_BOOTLOADER" => PeripheralAppMode.WirelessBootloader,
                // Rheo & Navii
                "WIRELESS_BOOTLOADER" => PeripheralAppMode.WirelessBootloader,
                "WIRELESS_MAIN_APP" => PeripheralAppMode.WirelessMain,
                "WIRELESS_SOFTDEVICE" => PeripheralAppMode.WirelessSoftDevice,
                _ => PeripheralAppMode.Unknown
            };
        }

        /// <summary>
        /// retrieve a constant string based on the `PeripheralAppMode`
        /// </summary>
        /// <param name="peripheralAppMode"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static string AsConstantString(this PeripheralAppMode peripheralAppMode, PeripheralType peripheralType)
        {
            // Every mode except WirelessBootloader ignores peripheralType.
            switch (peripheralAppMode)
            {
                case PeripheralAppMode.Main:
                    {
                        return "HOST_MAIN_APP";
                    }
                case PeripheralAppMode.Bootloader:
                    {
                        return "HOST_BOOTLOADER";
                    }
                case PeripheralAppMode.Diagnostic:
                    {
                        return "HOST_DIAGNOSTIC_APP";
                    }
                case PeripheralAppMode.WirelessBootloader:
                    {

                        // Only Proprio gets the Proprio-specific name; Rheo, Navii and every other
                        // type get "WIRELESS_BOOTLOADER". Passing either name back to
                        // FromConstantString returns WirelessBootloader.
                        if (peripheralType == PeripheralType.Proprio)
                        {
                            return "PROPRIO_WIRELESS_BOOTLOADER";
                        }
                        else
                        {
                            return "WIRELESS_BOOTLOADER";
                        }
                    }
                case PeripheralAppMode.WirelessMain:
                    {
                        return "WIRELESS_MAIN_APP";
                    }
                case PeripheralAppMode.WirelessSoftDevice:
                    {
                        return "WIRELESS_SOFTDEVICE";
                    }
                default:
                    // Unknown and any value not listed above end here with an exception instead of
                    // a name.
                    throw new ArgumentOutOfRangeException(nameof(peripheralAppMode), peripheralAppMode, "App mode not found");
            }
        }

    }
}
