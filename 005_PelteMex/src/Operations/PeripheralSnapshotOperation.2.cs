/*
 * Reads a device's current state so later steps have it available. The operation connects, fetches
 * every variable listed for the peripheral's type, then reads only those reports that are both
 * listed for the type and supported by the app named in deviceAppInfo. Progress is reported at
 * local steps 10, 40, 70 and 100.
 */
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Utils;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

public class PeripheralSnapshotOperation(DeviceAppInfo deviceAppInfo, double progressWeight = 100, double progressOffset = 0) : Operation(progressWeight, progressOffset)
{
    public override async Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        var peripheralAdapterBroker = IPlatformApplication.Current.Services.GetRequiredService<IPeripheralAdapterBroker>();
        var peripheralType = PeripheralTypeExtensions.FromPeripheral(peripheral);
        var variablesToFetch = peripheralType.VariablesToCheck(false);
        var reportsToFetch = peripheralType.ReportsToCheck();
        // Report support is looked up by app name, not by peripheral type.
        var supportedReports = BionicConstants.Instance.SupportedReports(deviceAppInfo.Name);

        onProgressChanged.Invoke(AdjustProgress(10), "Checking device...");
        await peripheralAdapterBroker.ConnectToPeripheralAsync(peripheral);

        onProgressChanged.Invoke(AdjustProgress(40), "Checking device...");
        foreach (var variableName in variablesToFetch)
        {
            await peripheralAdapterBroker.GetVariableAsync(peripheral, variableName);
        }

        onProgressChanged.Invoke(AdjustProgress(70), "Checking device...");
        foreach (var reportName in reportsToFetch)
        {
            // Reports listed for the type but absent from the supported set are skipped silently.
            if (supportedReports.ContainsKey(reportName))
            {
                await peripheralAdapterBroker.ReadReportAsync(peripheral, reportName);
            }
        }

        onProgressChanged.Invoke(AdjustProgress(100), "Checking device...");
    }
}
