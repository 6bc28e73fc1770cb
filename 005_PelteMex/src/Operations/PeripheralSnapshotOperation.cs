/*
 * Connects to the peripheral and reads the variables and reports listed for its type. Reports are
 * read only when they appear in the supported set for the device app. Progress is reported at four
 * fixed stages. The values read are not kept or returned here.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Utils;
using System.Reactive;

namespace PelteMex.Operations;

public class PeripheralSnapshotOperation(
    DeviceAppInfo deviceAppInfo,
    double progressWeight = 100,
    double progressOffset = 0)
    : Operation(progressWeight, progressOffset)
{
    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        var peripheralAdapterBroker = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralAdapterBroker>();
        var type = peripheral.FromPeripheral();

        var variablesToFetch = type.VariablesToCheck(false);
        var reportsToFetch = type.ReportsToCheck();

        // The supported reports are looked up from the device app name, with both byte arguments
        // set to their maximum value.
        var supportedReports = BionicConstants.Instance.SupportedReports(
            deviceAppInfo.Name,
            byte.MaxValue,
            byte.MaxValue);

        onProgressChanged(AdjustProgress(10), "Checking device...");
        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);

        onProgressChanged(AdjustProgress(40), "Checking device...");
        foreach (var variable in variablesToFetch)
        {
            await peripheralAdapterBroker.GetVariableAsync(peripheral, variable);
        }

        onProgressChanged(AdjustProgress(70), "Checking device...");
        foreach (var report in reportsToFetch)
        {
            // A report that is not in the supported set is skipped without error.
            if (supportedReports.ContainsKey(report))
            {
                await peripheralAdapterBroker.ReadReportAsync(peripheral, report);
            }
        }

        onProgressChanged(AdjustProgress(100), "Checking device...");
    }
}
