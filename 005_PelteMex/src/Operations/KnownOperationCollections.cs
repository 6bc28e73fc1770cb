/*
 * Builds ready-made operation collections for a peripheral: a single reboot into the main app, and
 * a full firmware update. The update collection chains a snapshot, a reboot into the bootloader,
 * one upload per firmware that needs updating, and two reboots into the main app. Each operation
 * gets a weight and a running offset, so together they fill a 0–100 progress scale. Most text
 * fields hold key-like strings rather than display text.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Utils;

namespace PelteMex.Operations;

public static class KnownOperationCollections
{
    public static OperationCollection RebootToMainCollection() => new()
    {
        Title = "reboot_to_main_app",
        Description = "reboot_to_main_app_description",
        InProgressMessage = "rebooting_device",
        CompletedTitle = "completed",
        CompletedMessage = "reboot_complete",
        Operations =
        [
            new RebootOperation(PeripheralAppMode.Main, progressWeight: 100)
        ]
    };

    public static OperationCollection UpdateFirmwareCollection(
        DeviceAppInfo deviceAppInfo,
        List<Firmware> currentFirmwares,
        FirmwareRelease newFirmwareRelease)
    {
        // The weights add up to 100: 10 + 5 + 75 + 5 + 5 for the two final reboots. The 75 is
        // shared among the uploads.
        const double snapshotProgressWeight = 10;
        const double rebootProgressWeight = 5;
        const double updateFirmwareProgressWeight = 75;
        const double finalRebootProgressWeight = 5;
        var progressOffset = 0d;

        var operations = new List<Operation>
        {
            new PeripheralSnapshotOperation(
                    deviceAppInfo,
                    progressWeight: snapshotProgressWeight,
                    progressOffset: progressOffset),
            new RebootOperation(
                    PeripheralAppMode.Bootloader,
                    progressWeight: rebootProgressWeight,
                    progressOffset: progressOffset += snapshotProgressWeight)
        };

        progressOffset += rebootProgressWeight;

        // A new firmware is kept when ForceUpdate is on, or when some current firmware of the same
        // type has a different version. A type with no current counterpart is skipped unless
        // updates are forced.
        var firmwares = (from newFirmware in newFirmwareRelease.Firmwares
                         where AppSettings.Default.ForceUpdate
                             || (from currentFirmware in currentFirmwares
                                 where currentFirmware.Type == newFirmware.Type
                                    && currentFirmware.Version != newFirmware.Version
                                 select currentFirmware).Any()
                         select newFirmware).ToList();

        // The upload slot is split evenly. For example, with 3 firmwares each step is 25, the
        // offsets are 15, 40 and 65, and the loop leaves the offset at 90.
        var updateFirmwareProgressStep = updateFirmwareProgressWeight / firmwares.Count;
        foreach (var firmware in firmwares)
        {
            operations.Add(new UpdateFirmwareOperation(
                    firmware,
                    progressWeight: updateFirmwareProgressStep,
                    progressOffset: progressOffset));

            progressOffset += updateFirmwareProgressStep;
        }

        // Both final reboots target the main app. The first starts at the current offset (90 in
        // the example) and the second at that plus 5 (95), so together they end at 100.
        operations.AddRange([
            new RebootOperation(
                    PeripheralAppMode.Main,
                    progressWeight: finalRebootProgressWeight,
                    progressOffset: progressOffset),
                new RebootOperation(
                    PeripheralAppMode.Main,
                    progressWeight: finalRebootProgressWeight,
                    progressOffset: progressOffset += finalRebootProgressWeight)
        ]);

        var culture = System.Globalization.CultureInfo.CurrentUICulture;
        var dateTimeFormat = culture.DateTimeFormat;

        // The release date is shown as the culture's month-day pattern followed by a four-digit
        // year, formatted for the current UI culture.
        var releaseDate = newFirmwareRelease.ReleaseDate.ToString($"{dateTimeFormat.MonthDayPattern} yyyy", culture);

        return new OperationCollection
        {
            Title = "update_firmware",
            Description = newFirmwareRelease.Description,
            TranslateDescription = false,
            InProgressMessage = "updating_firmware",
            CompletedTitle = "update_successfully_completed",
            CompletedMessage = "updated_to_new_version",
            MinorTitle = releaseDate,
            Operations = operations
        };
    }
}
