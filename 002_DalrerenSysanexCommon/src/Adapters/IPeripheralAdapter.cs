/*
 * Declares the contract every peripheral adapter offers. Callers request or query access, scan for
 * peripherals (the scan results also fill a shared observable collection), connect by object or by
 * id, and then read and write variables, run actions, fetch reports, upload bulk data, send device
 * packets and reboot. Most of these operations come in a Task form, an IObservable form or both.
 * Adapter-side changes reach the application through two Rx subjects, while a settable line
 * monitor and error handler let callers attach hooks.
 */
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;

namespace Dalreren.Sysanex.Common.Adapters;

// ReSharper disable once InconsistentNaming
public interface IPeripheralAdapter
{
    bool IsScanning { get; }
    /// <summary>
    /// Settable and nullable, so callers can attach or remove an ILineMonitor while the adapter is
    /// in use.
    /// </summary>
    ILineMonitor? LineMonitor { get; set; }
    bool IsConnected(Peripheral peripheral);
    /// <summary>
    /// A settable delegate property rather than an event, so assigning a handler replaces any
    /// earlier one instead of adding to it.
    /// </summary>
    EventHandler<AdapterEventArgs>? ErrorHandler { get; set; }
    /// <summary>
    /// A Subject is both observer and observable, so any holder can push values with OnNext as well
    /// as subscribe; both tuple elements may be null.
    /// </summary>
    Subject<(Peripheral? peripheral, Variable? variable)> NotifyPeripheralVariableSubject { get; }

    /// <summary>
    /// The purpose of this is to make sure that the application is aware of the device in the event that the adapter
    /// has disconnected and automatically reconnected the <see cref="Peripheral"/>
    /// </summary>
    Subject<Peripheral?> NotifyPeripheralStatusChanged { get; }
    VariableHandler? VariableHandler { get; }
    /// <summary>
    /// ObservableCollection raises CollectionChanged on each add or remove, so subscribers see
    /// discoveries as they arrive.
    /// </summary>
    ObservableCollection<Peripheral> DiscoveredPeripherals { get; }

    List<Peripheral?> GetConnectedPeripherals();
    /// <summary>
    /// Both parameters are optional; the default CancellationToken can never be cancelled, so such
    /// a scan ends only through StopScan or the observable completing.
    /// </summary>
    IObservable<Peripheral?> Scan(string? name = null, CancellationToken cancellationToken = default);
    void StopScan();

    /// <summary>
    /// Task-based read that takes an optional flags byte defaulting to 0, unlike the IObservable
    /// GetVariable overload, which takes no flags.
    /// </summary>
    Task<Variable?> GetVariableAsync(Peripheral peripheral, long variableId, byte flags = 0);
    Task<bool> SetVariableAsync(Peripheral? peripheral, Variable? variable, bool confirm = false);

    ValueTask<AdapterAccessState> RequestAccessAsync();

    Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default);
    Peripheral GetKnownPeripheral(string peripheralId);
    /// <summary>
    /// This overload takes an id and returns the connected peripheral, possibly null, whereas the
    /// Peripheral overload returns a plain Task.
    /// </summary>
    Task<Peripheral?> ConnectAsync(string peripheralId, CancellationToken cancellationToken = default);
    Task DisconnectAsync(Peripheral? peripheral);
    Task DisconnectAllAsync();

    IObservable<Variable> GetVariable(Peripheral peripheral, long vid);
    IObservable<bool> SetVariable(Peripheral peripheral, Variable variable, bool confirm = false);
    Task<Variable?> SetVariableLogging(Peripheral? peripheral, Variable? variable, bool logging);
    Task SetVariableNotifyingAsync(Peripheral? peripheral, Variable? variable, bool notifying,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Action is fully qualified to keep it apart from System.Action.
    /// </summary>
    IObservable<Models.Actions.Action> StartAction(Peripheral? peripheral, Models.Actions.Action action);
    Task StopActionAsync(Peripheral? peripheral, Models.Actions.Action action);

    IObservable<Report> GetReport(Peripheral peripheral, long reportId);

    IObservable<BulkUploadEventArgs> UploadBulk(Peripheral peripheral,
        BulkUploadInfo bulkUploadInfo);

    IObservable<DevicePacketEventArgs> SendDevicePacketCommand(Peripheral peripheral, long sysCmd, byte[] msg);
    IObservable<RebootEventArgs> Reboot(Peripheral peripheral, string deviceAppMode, byte flags = 0);
    /// <summary>
    /// Synchronous counterpart to RequestAccessAsync, which returns a ValueTask instead.
    /// </summary>
    AdapterAccessState GetAdapterAccessState();
    Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId, CancellationToken cancellationToken = default);
    Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken);
}
