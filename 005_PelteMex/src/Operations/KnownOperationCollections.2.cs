/*
 * Builds predefined operation sequences whose progress weights and offsets share a single 0–100
 * progress bar. The firmware update flow splits it as follows: a snapshot takes 0–10, a reboot
 * into update mode takes 10–15, firmware uploads share 75 points from 15 to 90, and two reboots
 * into main mode take 90–95 and 95–100.
 */
using PelteMex.Utils;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

public static class KnownOperationCollections
{
    public static OperationCollection RebootToMainCollection()
    {
        return new OperationCollection
        {
            Title = "reboot_to_main_app",
            Description = "reboot_to_main_app_description",
            InProgressMessage = "rebooting_device",
            CompletedTitle = "completed",
            CompletedMessage = "reboot_complete",

            Operations =
            [
                new RebootOperation(PeripheralAppMode.Main)
            ]
        };
    }

    public static OperationCollection UpdateFirmwareCollection(DeviceAppInfo deviceAppInfo, List<Firmware> currentFirmwares, FirmwareRelease newFirmwareRelease)
    {
        const double peripheralInfoGet = 10;
        const double trigger = 5;
        const double updateWeight = 75;

        var currOffset = 0d;
        var operations = new List<Operation>
        {
            new PeripheralSnapshotOperation(deviceAppInfo, peripheralInfoGet, currOffset),
            new RebootOperation(PeripheralAppMode.Update, trigger, currOffset += peripheralInfoGet)
        };
        // Moves the offset to 15, where the firmware uploads begin.
        currOffset += trigger;

        var firmwaresToUpdate = newFirmwareRelease.Firmwares.Where(firmware
            => {
                  // A firmware is skipped when the device already has the same type at an equal or
                  // newer version, unless ForceUpdate is set.
                  var current = currentFirmwares.Any(cfw => cfw.Type == firmware.Type && cfw.Version >= firmware.Version);

                  return !current || AppSettings.Default.ForceUpdate;
              })
            .ToList();

        // The 75 points are split evenly. With two firmwares each gets 37.5, at offsets 15 and
        // 52.5, ending at 90.
        var updateFirmwareWeight = updateWeight / firmwaresToUpdate.Count;

        foreach (var firmware in firmwaresToUpdate)
        {
            operations.Add(new UpdateFirmwareOperation(firmware, updateFirmwareWeight, currOffset));
            currOffset += updateFirmwareWeight;
        }

        var cleanUpOperations = new List<Operation>
        {
            new RebootOperation(PeripheralAppMode.Main, trigger, currOffset),
            new RebootOperation(PeripheralAppMode.Main, trigger, currOffset += trigger)
        };
        operations.AddRange(cleanUpOperations);

        return new OperationCollection
        {
            Title = "update_firmware",
            Description = "update_firmware_description",
            InProgressMessage = "updating_firmware",
            CompletedTitle = "update_successfully_completed",
            CompletedMessage = "updated_to_new_version",

            Operations = operations
        };
    }
}
