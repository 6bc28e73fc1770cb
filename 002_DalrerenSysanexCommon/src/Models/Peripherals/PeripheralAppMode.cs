/*
 * The application a peripheral is running. Wireless variants use 4 to 6 alongside Main, Bootloader
 * and Diagnostic, and 0 is Unknown.
 */
namespace Dalreren.Sysanex.Common.Models.Peripherals;

public enum PeripheralAppMode
{
    Unknown              = 0,
    Main                 = 1,
    Bootloader           = 2,
    Diagnostic           = 3,
    WirelessMain         = 4,
    WirelessBootloader   = 5,
    WirelessSoftDevice   = 6
}
