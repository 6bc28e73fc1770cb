// Stand-in for the Windows API: Windows.Devices.Enumeration (device information, watchers, pairing with a PIN),
// served by the simulated peripherals in Windows.Devices.Bluetooth.Simulation.SimulatedPeripherals.
using Windows.Devices.Bluetooth.Simulation;
using Windows.Foundation;

namespace Windows.Devices.Enumeration;

public enum DeviceInformationKind { Unknown, DeviceInterface, DeviceContainer, Device, DeviceInterfaceClass, AssociationEndpoint, AssociationEndpointContainer, AssociationEndpointService }
public enum DeviceWatcherStatus { Created, Started, EnumerationCompleted, Stopping, Stopped, Aborted }
public enum DeviceAccessStatus { Unspecified, Allowed, DeniedByUser, DeniedBySystem }
[Flags] public enum DevicePairingKinds { None = 0, ConfirmOnly = 1, DisplayPin = 2, ProvidePin = 4, ConfirmPinMatch = 8 }
public enum DevicePairingProtectionLevel { Default, None, Encryption, EncryptionAndAuthentication }
public enum DevicePairingResultStatus { Paired, NotReadyToPair, NotPaired, AlreadyPaired, AuthenticationFailure, AuthenticationNotAllowed, RequiredHandlerNotRegistered, RejectedByHandler, Failed }

public class DeviceInformation
{
    const string NameKey = "System.ItemNameDisplay";
    readonly Dictionary<string, object?> properties;

    internal DeviceInformation(SimulatedPeripheral sim)
    {
        Sim = sim;
        Id = sim.Id;
        Name = sim.Name;
        // These three entries are the only properties, whatever additionalProperties were passed
        // to CreateWatcher. Windows also fills in the properties that were requested.
        properties = new() { [NameKey] = sim.Name, ["System.Devices.Aep.DeviceAddress"] = sim.AddressText, ["System.Devices.Aep.Bluetooth.Le.IsConnectable"] = true };
        Pairing = new DeviceInformationPairing(this);
    }

    internal SimulatedPeripheral Sim { get; }
    public string Id { get; }
    public string Name { get; private set; }
    public IReadOnlyDictionary<string, object?> Properties => properties;
    public DeviceInformationPairing Pairing { get; }

    public void Update(DeviceInformationUpdate updateInfo)
    {
        foreach (var (key, value) in updateInfo.Properties) properties[key] = value;
        if (updateInfo.Properties.TryGetValue(NameKey, out var name) && name is string text) Name = text;
    }

    /// <summary>The filter is not parsed: every simulated peripheral is a BLE association endpoint.</summary>
    public static DeviceWatcher CreateWatcher(string aqsFilter, IEnumerable<string> additionalProperties, DeviceInformationKind kind) => new();
}

public sealed class DeviceInformationUpdate
{
    internal DeviceInformationUpdate(string id, IReadOnlyDictionary<string, object?> properties) { Id = id; Properties = properties; }
    public string Id { get; }
    public IReadOnlyDictionary<string, object?> Properties { get; }
}

/// <summary>Reports the advertising simulated peripherals, then EnumerationCompleted, then later arrivals, renames and departures.</summary>
public sealed class DeviceWatcher
{
    readonly EventQueue events = new();

    internal DeviceWatcher() { }

    public DeviceWatcherStatus Status { get; private set; }

    public event TypedEventHandler<DeviceWatcher, DeviceInformation>? Added;
    public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate>? Updated;
    public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate>? Removed;
    public event TypedEventHandler<DeviceWatcher, object?>? EnumerationCompleted;
    public event TypedEventHandler<DeviceWatcher, object?>? Stopped;

    bool Running => Status is DeviceWatcherStatus.Started or DeviceWatcherStatus.EnumerationCompleted;

    public void Start()
    {
        if (Running) throw new InvalidOperationException("The watcher is already started");
        Status = DeviceWatcherStatus.Started;
        SimulatedPeripherals.Changed += OnChanged;
        foreach (var p in SimulatedPeripherals.Advertising) OnChanged(p, 1);
        events.Post(() =>
        {
            if (Status != DeviceWatcherStatus.Started) return;
            Status = DeviceWatcherStatus.EnumerationCompleted;
            EnumerationCompleted?.Invoke(this, null);
        });
    }

    public void Stop()
    {
        if (!Running) return;
        SimulatedPeripherals.Changed -= OnChanged;
        Status = DeviceWatcherStatus.Stopping;
        events.Post(() => { Status = DeviceWatcherStatus.Stopped; Stopped?.Invoke(this, null); });
    }

    void OnChanged(SimulatedPeripheral p, int change)
    {
        var info = new DeviceInformation(p);
        events.Post(() =>
        {
            if (!Running) return;
            if (change > 0) Added?.Invoke(this, info);
            else if (change == 0) Updated?.Invoke(this, new(p.Id, info.Properties));
            else Removed?.Invoke(this, new(p.Id, new Dictionary<string, object?>()));
        });
    }
}

/// <summary>
/// Only IsPaired and Custom exist here. The Windows class also has CanPair, ProtectionLevel,
/// PairAsync and UnpairAsync.
/// </summary>
public sealed class DeviceInformationPairing
{
    readonly DeviceInformation device;

    internal DeviceInformationPairing(DeviceInformation device) { this.device = device; Custom = new(device); }

    public bool IsPaired => device.Sim.IsPaired;
    public DeviceInformationCustomPairing Custom { get; }
}

public sealed class DeviceInformationCustomPairing
{
    readonly DeviceInformation device;

    internal DeviceInformationCustomPairing(DeviceInformation device) => this.device = device;

    public event TypedEventHandler<DeviceInformationCustomPairing, DevicePairingRequestedEventArgs>? PairingRequested;

    public IAsyncOperation<DevicePairingResult> PairAsync(DevicePairingKinds pairingKindsSupported) =>
        PairAsync(pairingKindsSupported, DevicePairingProtectionLevel.Default);

    /// <summary>
    /// Asks the handler (on another thread) for a confirmation, or for the PIN when the peripheral has one;
    /// pairs when the handler accepts with the peripheral's PIN.
    /// </summary>
    public IAsyncOperation<DevicePairingResult> PairAsync(DevicePairingKinds pairingKindsSupported, DevicePairingProtectionLevel minProtectionLevel) =>
        new AsyncOperation<DevicePairingResult>(Task.Run(() =>
        {
            var sim = device.Sim;
            if (sim.IsPaired) return new DevicePairingResult(DevicePairingResultStatus.AlreadyPaired);
            if (!sim.IsAdvertising && !sim.IsConnected) return new(DevicePairingResultStatus.NotReadyToPair);
            var kind = sim.Pin is null ? DevicePairingKinds.ConfirmOnly : DevicePairingKinds.ProvidePin;
            if (!pairingKindsSupported.HasFlag(kind)) return new(DevicePairingResultStatus.AuthenticationNotAllowed);
            if (PairingRequested is not { } handler) return new(DevicePairingResultStatus.RequiredHandlerNotRegistered);
            var args = new DevicePairingRequestedEventArgs();
            handler(this, args);
            if (!args.Accepted) return new(DevicePairingResultStatus.RejectedByHandler);
            if (sim.Pin is not null && args.AcceptedPin != sim.Pin) return new(DevicePairingResultStatus.AuthenticationFailure);
            sim.IsPaired = true;
            return new(DevicePairingResultStatus.Paired);
        }));
}

/// <summary>
/// Unlike the Windows class, these args have no PairingKind, Pin, DeviceInformation or GetDeferral,
/// and only the Accept overload that takes a PIN. A handler must therefore call Accept before it
/// returns, because PairAsync reads Accepted right after the call.
/// </summary>
public sealed class DevicePairingRequestedEventArgs
{
    internal DevicePairingRequestedEventArgs() { }

    internal bool Accepted { get; private set; }
    internal string? AcceptedPin { get; private set; }

    public void Accept(string pin) { Accepted = true; AcceptedPin = pin; }
}

public sealed class DevicePairingResult
{
    internal DevicePairingResult(DevicePairingResultStatus status) => Status = status;
    public DevicePairingResultStatus Status { get; }
}
