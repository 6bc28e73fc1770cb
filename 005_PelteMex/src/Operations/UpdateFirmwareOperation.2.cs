/*
 * Uploads one firmware image to a peripheral as a bulk transfer and reports progress. OperateAsync
 * resolves its brokers and services from the MAUI service container, connects, maps the firmware
 * type to a bulk-type constant, and refuses to go on when the battery reading is below the
 * configured minimum. It then subscribes to the adapter's upload observable and turns each event
 * into a scaled progress value and a localized message. A TaskCompletionSource makes the method
 * finish only when that observable completes or fails.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.EventMessages;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Models.Services.Views.Peripherals.Exceptions;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.Localizations;

namespace PelteMex.Operations;

public class UpdateFirmwareOperation : Operation
{
    private readonly Firmware firmware;

    /// <summary>
    /// Weight and offset go to the base Operation, which AdjustProgress uses to place this upload's
    /// progress inside a larger range.
    /// </summary>
    public UpdateFirmwareOperation(Firmware newFirmware, double progressWeight = 100, double progressOffset = 0)
        : base(progressWeight, progressOffset) => this.firmware = newFirmware;

    /// <summary>
    /// False because OperateAsync connects to the peripheral itself before reading the battery.
    /// </summary>
    public override bool AutoConnect => false;
    public override int PostDelayMs => 1000;

    // Uploads a fimware bulk based on the firmware type.
    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        // Checked before any service lookup, so a missing firmware fails before anything touches
        // the peripheral.
        if (peripheral is null || this.firmware is null)
        {
            throw new NullReferenceException("Peripheral or firmware null");
        }

        // The logging and event brokers are resolved and discarded; GetRequiredService still
        // throws when either is unregistered.
        _ = Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<ILoggingBroker<UpdateFirmwareOperation>>();
        var peripheralAdapterBroker = Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<IPeripheralAdapterBroker>();
        _ = Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<IEventMessageBroker>();
        var configurationService = Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<IConfigurationService>();
        var localizationService = Microsoft.Maui.IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();

        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);
        var config = configurationService.GetConfiguration();

        // For example Bootloader gives "HOST_BOOTLOADER", so the lookup key becomes
        // "BULKTYPE.HOST_BOOTLOADER"; any other type throws before the battery is read.
        string firmwareType = this.firmware.Type switch
        {
            Firmware.FirmwareType.MainApp => "HOST_MAIN_APP",
            Firmware.FirmwareType.Bootloader => "HOST_BOOTLOADER",
            Firmware.FirmwareType.DiagnosticApp => "HOST_DIAGNOSTIC_APP",
            Firmware.FirmwareType.Fpga => "HOST_FPGA",
            _ => throw new NotSupportedException($"Unsupported firmware type: {this.firmware.Type}"),
        };

        // A missing constant throws here; a found value is narrowed to ushort for the upload info.
        var bt = BionicConstants.Instance.GetConstant("BULKTYPE." + firmwareType) ?? throw new InvalidOperationException("BULKTYPE." + firmwareType + " not found");
        var bulkType = (ushort)bt.LongValue();

        var batteryLevelInPercentage = await peripheralAdapterBroker.ReadBatteryForPeripheralByIdAsync(peripheral.Id);
        var minimumBatteryLevel = config.GetMinimumBatteryLevel(peripheral.FromPeripheral());

        // Strict comparison: with a minimum of 30, a reading of 29 throws and 30 proceeds.
        if (batteryLevelInPercentage < minimumBatteryLevel)
        {
            throw new BatteryTooLowException(minimumBatteryLevel);
        }

        // Combines the firmware's name and actual content with the resolved bulk type and fixed
        // numeric settings.
        BulkUploadInfo bui = new(
            firmware.Name,
            bulkType,
            firmware.ActualContent,
            3,
            1,
            18
            );

        // Both strings are looked up once so every progress callback reuses them.
        var applyingChangesString = localizationService.GetLocalizedString("device_applying_changes");
        var updatingFirmwareString = localizationService.GetLocalizedString("updating_firmware");

        // Bridges the observable's completion or error into a task that the method can await.
        var tcs = new TaskCompletionSource<bool>();

        // Only the subscription runs on the thread pool; Task.Run returns once Subscribe returns,
        // not when the upload ends.
        await Task.Run(() =>
        {
            double currentProgress = 0;
            peripheralAdapterBroker?.UploadBulk(peripheral, bui).Subscribe(
                bulkUploadEventArgs =>
                {
                    // The Completed and VerifiedCRC states report full progress. Other states report
                    // CurrentBulk out of TotalBulks, scaled by AdjustProgress within this
                    // operation's weight and offset.
                    currentProgress = bulkUploadEventArgs.State switch
                    {
                        FirmwareUploadState.Completed or FirmwareUploadState.VerifiedCRC
                            => this.AdjustProgress(100),
                        _ => this.AdjustProgress(bulkUploadEventArgs.CurrentBulk, bulkUploadEventArgs.TotalBulks)
                    };

                    // Only the VerifiedCRC state shows the applying text. Every other state
                    // shows the updating text.
                    string message = bulkUploadEventArgs.State == FirmwareUploadState.VerifiedCRC ? applyingChangesString : updatingFirmwareString;
                    onProgressChanged?.Invoke(currentProgress, message);
                },
                 (exception) =>
                 {
                     // Faulting the task makes the upload error rethrow at the final await.
                     tcs.SetException(exception);
                 },
                () =>
                {
                    // Completion sets the result, then reports full progress with the
                    // applying-changes text.
                    tcs.SetResult(true);
                    onProgressChanged(this.AdjustProgress(100), applyingChangesString);
                });
        });

        // The method ends only after the upload observable has completed or errored.
        await tcs.Task.ConfigureAwait(false);
    }
}
