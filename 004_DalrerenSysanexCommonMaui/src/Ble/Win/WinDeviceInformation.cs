/*
 * Windows record for one Bluetooth peripheral. It pairs the enumerated DeviceInformation and its
 * Peripheral model with the connected LE device, two GATT services and two characteristics. The
 * constructor sets only the first two, so the nullable members stay null until other code assigns
 * them.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;

namespace Dalreren.Sysanex.Common.Maui.Ble.Win
{
    internal class WinDeviceInformation
    {
        public WinDeviceInformation(
            DeviceInformation deviceInfo,
            Peripheral peripheral)
        {
            DeviceInformation = deviceInfo;
            Peripheral = peripheral;
        }

        internal DeviceInformation DeviceInformation { get; set; }
        internal Peripheral Peripheral { get; set; }
        internal BluetoothLEDevice? BluetoothLeDevice { get; set; }
        internal GattDeviceService? SysaNexService { get; set; }
        internal GattDeviceService? BatteryService { get; set; }
        internal GattCharacteristic? TxRxCharacteristic { get; set; }
        internal GattCharacteristic? BulkCharacteristic { get; set; }
    }
}
