using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Action = Dalreren.Sysanex.Common.Models.Actions.Action;

namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// Common contract for wireless and serial peripheral links.
/// </summary>
public interface IPeripheralAdapter
{
    bool IsScanning { get; }

    /// <summary>
    /// Settable so a monitor can be attached to see raw sent and received buffers.
    /// </summary>
    ILineMonitor LineMonitor { get; set; }

    bool IsConnected(Peripheral peripheral);

    EventHandler<AdapterEventArgs> ErrorHandler { get; set; }

    /// <summary>
    /// Emits each peripheral and variable pair as variable values are notified.
    /// </summary>
    Subject<(Peripheral, Variable)> NotifyPeripheralVariableSubject { get; }

    Subject<Peripheral> NotifyPeripheralStatusChanged { get; }

    VariableHandler VariableHandler { get; }

    ObservableCollection<Peripheral> DiscoveredPeripherals { get; }

    List<Peripheral> GetConnectedPeripherals();

    /// <summary>
    /// A null name scans for every peripheral; cancel through the token or StopScan.
    /// </summary>
    IObservable<Peripheral> Scan(string name = null, CancellationToken cancellationToken = default);

    void StopScan();

    /// <summary>
    /// Requests permission to interact with the peripheral adapter.
    /// </summary>
    ValueTask<AdapterAccessState> RequestAccessAsync();

    /// <remarks>But will throw <see cref="CommandException"/> when the sent VID is not found</remarks>
    Task<Variable> GetVariableAsync(Peripheral peripheral, long variableId, byte flags = 0);

    /// <summary>
    /// Confirm asks the peripheral to acknowledge the write; the result reports success.
    /// </summary>
    Task<bool> SetVariableAsync(Peripheral peripheral, Variable variable, bool confirm = false);

    Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default);

    /// <remarks>
    /// Reads the <see cref="ConnectionStatus"/>, Name and Mode from the peripheral itself
    /// </remarks>
    Peripheral GetKnownPeripheral(string peripheralId);

    /// <remarks>
    /// Reads the <see cref="ConnectionStatus"/>, Name and Mode from the peripheral itself
    /// </remarks>
    Task<Peripheral> ConnectAsync(
        string peripheralId,
        CancellationToken cancellationToken = default);

    Task DisconnectAsync(Peripheral peripheral);

    Task DisconnectAllAsync();

    /// <summary>
    /// Observable form of GetVariableAsync.
    /// </summary>
    IObservable<Variable> GetVariable(Peripheral peripheral, long vid);

    IObservable<bool> SetVariable(Peripheral peripheral, Variable variable, bool confirm = false);

    /// <summary>
    /// Turns logging of the variable on or off and returns the updated variable.
    /// </summary>
    Task<Variable> SetVariableLogging(Peripheral peripheral, Variable variable, bool logging);

    Task SetVariableNotifyingAsync(Peripheral peripheral, Variable variable, bool notifying);

    IObservable<Action> StartAction(Peripheral peripheral, Action action);

    Task StopActionAsync(Peripheral peripheral, Action action);

    IObservable<Report> GetReport(Peripheral peripheral, long reportId);

    /// <summary>
    /// Progress arrives as a series of events for the upload.
    /// </summary>
    IObservable<BulkUploadEventArgs> UploadBulk(Peripheral peripheral, BulkUploadInfo bulkUploadInfo);

    /// <summary>
    /// Sends a raw system command with its payload bytes.
    /// </summary>
    IObservable<DevicePacketEventArgs> SendDevicePacketCommand(Peripheral peripheral, long sysCmd, byte[] msg);

    /// <param name="deviceAppMode">Set to one of <see cref="DeviceAppMode"/> which are "Boot", "Erase", "App", "Bootstrap", or "AppAndRun"</param>
    /// <param name="flags">Reserved for future use and should be set to zero</param>
    IObservable<RebootEventArgs> Reboot(Peripheral peripheral, string deviceAppMode, byte flags = 0);

	/// <summary>
	/// Gets the state for the adapter database.
	/// </summary>
	AdapterAccessState GetAdapterAccessState();

    /// <summary>
    /// Returns the battery level of the peripheral with the given id.
    /// </summary>
    Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId);

	Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken);
}

/// <summary>
/// DisconnectedWithError lets callers tell a failure apart from a normal disconnect.
/// </summary>
public enum ConnectionStatus
{
    Unknown,
    Connecting,
    Connected,
    DisconnectedWithError,
    Disconnected
}

public enum ScanStatus
{
    Unknown,
    PeripheralFound,
    Timeout,
    Error,
    Stopped,
    Cancelled
}

public enum AdapterAccessState
{
    /// <summary>
    /// The access state is unknow, likely because <see cref="IPeripheralAdapter.RequestAccessAsync"/> has not been called yet.
    /// </summary>
    Unknown,
    /// <summary>
    /// The platform does not support Bluetooth.
    /// </summary>
    UnAvailable,
    /// <summary>
    /// Bluetooth adpater is currently off.
    /// </summary>
    Disabled,
    /// <summary>
    /// Access to Bluetooth is denied.
    /// </summary>
    Denied,
    /// <summary>
    /// Bluetooth is available on the current device.
    /// </summary>
    Available
}
