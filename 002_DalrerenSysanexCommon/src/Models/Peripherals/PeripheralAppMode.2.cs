namespace Dalreren.Sysanex.Common.Models.Peripherals;

//The App mode defines which program the peripheral is running.
public enum PeripheralAppMode
{
    //The device has not responded.
    Unknown,

    //The main app is running.
    Main,

    //The device is running the bootloader app and is ready to recieve firmware..
    Bootloader,

    //The device is running the in the proprio diagnostic mode.
    Diagnostic,

    //The device is running an app that is controlling the wireless module.
    WirelessMain,

    //The device is running an app that is controlling the device in wireless bootloader mode.
    WirelessBootloader,
    /// <summary>
    /// A further app mode after WirelessBootloader.
    /// </summary>
    WirelessSoftDevice
}
