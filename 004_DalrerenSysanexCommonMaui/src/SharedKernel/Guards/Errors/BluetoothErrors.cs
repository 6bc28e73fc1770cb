/*
 * Shared forbidden errors for Bluetooth guards, with distinct codes for a denied permission and
 * for Bluetooth switched off; each property builds a new Error on every read.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards.Errors;

public static class BluetoothErrors
{
    public static Error BluetoothPermissionDenied =>
        Error.Forbidden(
            code: "Peripheral.Bluetooth.PermissionDenied",
            description: "Bluetooth permission was denied by the user.");

    public static Error BluetoothDisabled =>
        Error.Forbidden(
            code: "Peripheral.Bluetooth.Disabled",
            description: "Bluetooth is turned off on the device.");
}
