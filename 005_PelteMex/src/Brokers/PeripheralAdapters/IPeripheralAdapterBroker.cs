/*
 * Declares the app's access to peripherals through the adapter. It covers permission state,
 * scanning, connecting and disconnecting, and reading battery, variables, reports and device
 * information. It also runs actions, reboots and bulk uploads. Scanning, variable changes, reboot
 * progress and upload progress come back as observables, while single reads and commands are
 * awaited. A connected Peripheral is the input to nearly every read and command.
 */
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;

namespace PelteMex.Brokers.PeripheralAdapters
{
    public interface IPeripheralAdapterBroker
    {
        bool IsConnected(Peripheral peripheral);
        ValueTask<AdapterAccessState> RequestAccessAsync();
        AdapterAccessState GetAdapterAccessState();
        /// <summary>
        /// A null serial number is the default. Scanning ends through StopScan or the cancellation
        /// token.
        /// </summary>
        IObservable<Peripheral> StartScan(string? serialNumber = null, CancellationToken cancellationToken = default);
        void StopScan();
        /// <summary>
        /// A nullable result lets the lookup by id return no peripheral.
        /// </summary>
        ValueTask<Peripheral?> ConnectToPeripheralByIdAsync(string peripheralId, string pinCode);
        ValueTask ConnectToPeripheralAsync(Peripheral peripheral, string? pinCode = null);
        ValueTask DisconnectPeripheralAsync(Peripheral peripheral);
        ValueTask<int> ReadBatteryForPeripheralByIdAsync(string peripheralId);
        List<Peripheral> GetAllConnectedPeripherals();
        /// <summary>
        /// Pushes each variable change paired with the peripheral it came from.
        /// </summary>
        IObservable<(Peripheral peripheral, Variable variable)> GetPeripheralVariableObserver();
        ValueTask<Variable?> GetFirmwareRevisionAsync(Peripheral peripheral);
        Task<Variable?> GetVariableAsync(Peripheral peripheral, string variableId, CancellationToken cancellationToken = default );
        /// <summary>
        /// The app mode defaults to PeripheralAppMode.Unknown when the caller does not name one.
        /// </summary>
        Task<SmartReport> GetSystemVersionReportAsync(Peripheral peripheral, PeripheralAppMode appMode = PeripheralAppMode.Unknown);
        Task<Report?> ReadReportAsync(Peripheral peripheral, string reportName);
        Task<Dalreren.Sysanex.Common.Models.Actions.Action?> PerformActionAsync(Peripheral peripheral, string actionName, object[]? parameters = null);
        Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken = default);
        /// <summary>
        /// Reports reboot progress through events. The flags default to zero.
        /// </summary>
        IObservable<RebootEventArgs> RebootPeripheral(Peripheral peripheral, string deviceAppMode, byte flags = 0);
        IObservable<BulkUploadEventArgs> UploadBulk(Peripheral peripheral, BulkUploadInfo bulkUploadInfo);
    }
}
