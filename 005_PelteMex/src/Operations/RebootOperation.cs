/*
 * Reboots the peripheral into the requested app mode and waits for the reboot to finish. It then
 * waits two more seconds, reads the firmware revision and publishes it as an event. Services are
 * resolved from the app's service container each time the operation runs. Progress moves through
 * 20, 40, 60 and 100 within this operation's slot, using localized messages.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Brokers.EventMessages;
using PelteMex.Services.Foundations.Localizations;

namespace PelteMex.Operations;

public class RebootOperation(
    PeripheralAppMode peripheralAppMode,
    double progressWeight = 100,
    double progressOffset = 0)
    : Operation(progressWeight, progressOffset)
{
    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        var peripheralAdapterBroker = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralAdapterBroker>();
        var eventMessageBroker = IPlatformApplication.Current!.Services.GetRequiredService<IEventMessageBroker>();
        var localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();

        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);

        var type = peripheral.FromPeripheral();
        var rebootingString = localizationService.GetLocalizedString("rebooting_device");
        var rebootCompletingString = localizationService.GetLocalizedString("reboot_completing");
        var rebootCompletedString = localizationService.GetLocalizedString("reboot_complete");

        onProgressChanged(AdjustProgress(20), rebootingString);
        var rebootCompleted = new TaskCompletionSource<bool>();
        // Each notification from the reboot stream reports the same 40 value again, so progress
        // does not move while notifications keep arriving.
        peripheralAdapterBroker.RebootPeripheral(peripheral, appMode: peripheralAppMode.AsConstantString(type), delayMs: 0)
            .Subscribe(args => onProgressChanged(AdjustProgress(40), rebootingString), e =>
            {
                rebootCompleted.SetException(e);
            }, () =>
            {
                rebootCompleted.SetResult(true);
            }
        );

        await rebootCompleted.Task;

        onProgressChanged(AdjustProgress(60), rebootCompletingString);
        // A fixed two-second pause comes between the reboot finishing and the firmware revision
        // being read.
        await Task.Delay(2000);

        var firmwareVariable = await peripheralAdapterBroker.GetFirmwareRevisionAsync(peripheral);
        eventMessageBroker.PublishDeviceAppModeFirmwareEvent(firmwareVariable.StringValue);

        onProgressChanged(AdjustProgress(100), rebootCompletedString);
    }
}
