/*
 * Holds one Windows Bluetooth LE device's enumeration record together with its shared Peripheral
 * model, plus slots for the connected device handle, two GATT services and two characteristics
 * that other code fills in later through the setters.
 */
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Windows.Devices.Bluetooth;

namespace Dalreren.Sysanex.Common.Maui.Ble.Win
{
    internal class WinDeviceInformation
    {
        public WinDeviceInformation(DeviceInformation deviceInfo, Peripheral peripheral)
        {
            DeviceInformation = deviceInfo;
            Peripheral = peripheral;
        }

        internal DeviceInformation DeviceInformation { get; set; }

        internal Peripheral Peripheral { get; set; }

        /// <summary>
        /// Not set by the constructor, so this stays null until assigned, and the same holds for
        /// the services and characteristics below.
        /// </summary>
        internal BluetoothLEDevice BluetoothLeDevice { get; set; }

        internal GattDeviceService SysaNexService { get; set; }

        internal GattDeviceService BatteryService { get; set; }

        internal GattCharacteristic TxRxCharacteristic { get; set; }

        internal GattCharacteristic BulkCharacteristic { get; set; }
    }
}
