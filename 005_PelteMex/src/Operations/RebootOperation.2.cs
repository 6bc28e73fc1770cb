/*
 * Reboots the peripheral into the given app mode and waits until the reboot is done. It connects
 * and starts the reboot, then awaits completion of the broker's observable. After a fixed pause it
 * reads the firmware revision and publishes it as an event. Progress steps are 20, 40 for each
 * notification, 60 and 100, with localized messages.
 */
using PelteMex.Brokers.EventMessages;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Utils;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

public class RebootOperation(PeripheralAppMode peripheralAppMode, double progressWeight = 100, double progressOffset = 0) : Operation(progressWeight, progressOffset)
{
    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        var peripheralAdapterBroker = IPlatformApplication.Current.Services.GetRequiredService<IPeripheralAdapterBroker>();
        var eventMessageBroker = IPlatformApplication.Current.Services.GetRequiredService<IEventMessageBroker>();
        var localizationService = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();

        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);

        var peripheralType = PeripheralTypeExtensions.FromPeripheral(peripheral);
        var rebootingString = localizationService.GetLocalizedString("rebooting_device");
        var rebootCompletingString = localizationService.GetLocalizedString("reboot_completing");
        var rebootCompletedString = localizationService.GetLocalizedString("reboot_complete");

        onProgressChanged(AdjustProgress(20), rebootingString);

        // Bridges the observable's callbacks to an awaitable task so the method only continues
        // once the stream completes.
        var rebootCompleted = new TaskCompletionSource<bool>();
        // The app mode becomes a constant string that depends on the peripheral type; the final
        // argument 0 is passed unchanged.
        peripheralAdapterBroker.RebootPeripheral(peripheral, peripheralAppMode.AsConstantString(peripheralType), 0)
                               .Subscribe(_ =>
                               {
                                   // Every emitted item reports the same 40; the item's value is
                                   // ignored.
                                   onProgressChanged(AdjustProgress(40), rebootingString);
                               },
                               e =>
                               {
                                   // An error faults the awaited task, so the exception escapes
                                   // OperateAsync and stops a collection that runs its operations
                                   // in sequence.
                                   rebootCompleted.SetException(e);
                               },
                               () =>
                               {
                                   rebootCompleted.SetResult(true);
                               });

        await rebootCompleted.Task;

        onProgressChanged(AdjustProgress(60), rebootCompletingString);

        // Fixed two-second pause between the reboot completing and the firmware revision read.
        await Task.Delay(TimeSpan.FromSeconds(2));

        var firmwareRevisionVariable = await peripheralAdapterBroker.GetFirmwareRevisionAsync(peripheral);

        // Publishes the revision string read after the reboot.
        eventMessageBroker.PublishDeviceAppModeFirmwareEvent(firmwareRevisionVariable.StringValue);

        onProgressChanged(AdjustProgress(100), rebootCompletedString);
    }
}
