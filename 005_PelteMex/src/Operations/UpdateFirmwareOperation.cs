/*
 * Uploads one firmware image to a peripheral as a bulk transfer. It maps the firmware type to a
 * bulk-type constant and refuses to start when the battery is below the configured minimum. It
 * then streams upload progress into this operation's progress slot. The upload observable is
 * bridged to the caller through a TaskCompletionSource, so the method finishes only when the
 * upload completes or fails.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Constants;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Brokers.EventMessages;
using PelteMex.Models.Services.Views.Peripherals.Exceptions;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.Localizations;
using Dalreren.Sysanex.Common.Brokers.Loggings;

namespace PelteMex.Operations;

public class UpdateFirmwareOperation(
    Firmware newFirmware,
    double progressWeight = 100,
    double progressOffset = 0)
    : Operation(progressWeight, progressOffset)
{
    public override bool AutoConnect => false;
    public override int PostDelayMs => 1000;

    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        // Both inputs are checked first, so a missing firmware fails before any connection,
        // service lookup or battery read.
        if (peripheral is null || newFirmware is null)
            throw new NullReferenceException("Peripheral or firmware null");

        var loggingBroker = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<UpdateFirmwareOperation>>();
        var peripheralAdapterBroker = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralAdapterBroker>();
        var eventMessageBroker = IPlatformApplication.Current!.Services.GetRequiredService<IEventMessageBroker>();
        var configurationService = IPlatformApplication.Current!.Services.GetRequiredService<IConfigurationService>();
        var localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();

        // Establish connection to peripheral
        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);

        var configuration = configurationService.GetConfiguration();

        // Prepare bulk upload
        var bulkType = newFirmware.Type switch
        {
            Firmware.FirmwareType.HostMainApplication => "HOST_MAIN_APP",
            Firmware.FirmwareType.HostBootLoader => "HOST_BOOTLOADER",
            Firmware.FirmwareType.HostDiagApplication => "HOST_DIAGNOSTIC_APP",
            Firmware.FirmwareType.HostFPGA => "HOST_FPGA",
            _ => throw new NotSupportedException($"Unsupported firmware type: {newFirmware.Type}"),
        };

        // The type name is looked up as "BULKTYPE." plus the mapped name, and a missing constant
        // throws. The long value is later narrowed to ushort.
        var bulkTypeConstant = BionicConstants.Instance.GetConstant($"BULKTYPE.{bulkType}") ?? throw new InvalidOperationException($"BULKTYPE.{bulkType} not found");
        var bulkTypeValue = bulkTypeConstant.LongValue();

        // Check battery percentage
        var batteryPercentage = await peripheralAdapterBroker.ReadBatteryForPeripheralByIdAsync(peripheral.Id);
        var minimumBatteryLevel = configuration.GetMinimumBatteryLevel(peripheral.FromPeripheral());

        // The check is strict. With a minimum of 30, a reading of 29 throws and a reading of 30
        // goes ahead.
        if (batteryPercentage < minimumBatteryLevel)
            throw new BatteryTooLowException(minimumBatteryLevel);

        // The name, the bulk type and the actual content come from the firmware. The three
        // position and offset values are fixed.
        var bui = new BulkUploadInfo(
            newFirmware.Name,
            (ushort)bulkTypeValue,
            newFirmware.ActualContent,
            softDevInfPosition: 3,
            userCrcPosition: 1,
            headerOffset: 18);

        var applyingChangesString = localizationService.GetLocalizedString("device_applying_changes");
        var updatingFirmwareString = localizationService.GetLocalizedString("updating_firmware");

        var tcs = new TaskCompletionSource<bool>();
        await Task.Run(() =>
        {
            var currentProgress = 0d;
            peripheralAdapterBroker?
                .UploadBulk(peripheral, bui)
                .Subscribe(bulkUploadEventArgs =>
                {
                    // Once the state is Sent or Installing, progress jumps to the end of the slot.
                    // Before that, the two-argument AdjustProgress is given the current and total
                    // bulk counts.
                    currentProgress = bulkUploadEventArgs.State switch
                    {
                        FirmwareUploadState.Sent or
                        FirmwareUploadState.Installing
                            => AdjustProgress(100),
                        _ => AdjustProgress(bulkUploadEventArgs.CurrentBulk, bulkUploadEventArgs.TotalBulks),
                    };

                    // When the state is ApplicationUpdated the message says changes are being
                    // applied. Every other state shows the updating message.
                    var updateFirmwareMessage =
                        bulkUploadEventArgs.State == FirmwareUploadState.ApplicationUpdated
                            ? applyingChangesString : updatingFirmwareString;

                    onProgressChanged?.Invoke(currentProgress, updateFirmwareMessage);
                }, e =>
                {
                    tcs.SetException(e);
                }, () =>
                {
                    // The result is set before the final progress report. That report always shows
                    // the full slot with the applying-changes message.
                    tcs.SetResult(true);
                    onProgressChanged(AdjustProgress(100), applyingChangesString);
                });
        });

        // An upload error stored by SetException is rethrown here to the caller.
        await tcs.Task;
    }
}
