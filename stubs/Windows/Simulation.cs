// Stand-in for the Windows API: the radio side of the Windows Bluetooth LE stack. The host registers simulated
// peripherals here; BluetoothLEDevice and DeviceInformation/DeviceWatcher find them.
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth.Simulation;

public static class SimulatedPeripherals
{
    static readonly List<SimulatedPeripheral> all = new();

    /// <summary>Raised when a registered peripheral starts (+1) or stops (-1) advertising or changes its name (0).</summary>
    internal static event Action<SimulatedPeripheral, int>? Changed;

    /// <summary>State of the host's Bluetooth radio that BluetoothAdapter reports.</summary>
    public static Radios.RadioState RadioState { get; set; } = Radios.RadioState.On;

    public static IReadOnlyList<SimulatedPeripheral> All { get { lock (all) return all.ToList(); } }

    public static SimulatedPeripheral Add(SimulatedPeripheral peripheral)
    {
        lock (all) all.Add(peripheral);
        if (peripheral.IsAdvertising) Raise(peripheral, 1);
        return peripheral;
    }

    public static void Remove(SimulatedPeripheral peripheral)
    {
        peripheral.Disconnect();
        bool removed;
        lock (all) removed = all.Remove(peripheral);
        if (removed && peripheral.IsAdvertising) Raise(peripheral, -1);
    }

    internal static SimulatedPeripheral? Find(Func<SimulatedPeripheral, bool> match) => All.FirstOrDefault(match);
    internal static IEnumerable<SimulatedPeripheral> Advertising => All.Where(p => p.IsAdvertising);

    internal static void Raise(SimulatedPeripheral peripheral, int change)
    {
        bool registered;
        lock (all) registered = all.Contains(peripheral);
        if (registered) Changed?.Invoke(peripheral, change);
    }
}

/// <summary>
/// One simulated BLE peripheral: address, advertised name, GATT services (a battery service is always there),
/// optional PIN for pairing. While it advertises, scans find it and a GATT access connects to it.
/// </summary>
public class SimulatedPeripheral
{
    string name;
    bool advertising = true;
    readonly List<SimulatedService> services = new();
    internal readonly EventQueue Events = new();

    public SimulatedPeripheral(ulong address, string name)
    {
        Address = address;
        this.name = name;
        AddService(GattServiceUuids.Battery).AddCharacteristic(GattCharacteristicUuids.BatteryLevel).ReadHandler = () => [BatteryLevel];
    }

    public ulong Address { get; }
    public string AddressText => string.Join(":", BitConverter.GetBytes(Address).Take(6).Reverse().Select(b => b.ToString("x2")));
    /// <summary>The association-endpoint id Windows gives a BLE device (host radio address, then the device's).</summary>
    public string Id => "BluetoothLE#BluetoothLE00:1a:7d:da:71:01-" + AddressText;

    public string Name
    {
        get => name;
        set { if (name == value) return; name = value; if (advertising) SimulatedPeripherals.Raise(this, 0); }
    }

    /// <summary>Powered and in range: seen by scans, reachable for connection.</summary>
    public bool IsAdvertising
    {
        get => advertising;
        set { if (advertising == value) return; advertising = value; SimulatedPeripherals.Raise(this, value ? 1 : -1); }
    }

    /// <summary>PIN the central must provide when pairing; null pairs with a plain confirmation.</summary>
    public string? Pin { get; set; }
    public bool IsPaired { get; set; }
    public byte BatteryLevel { get; set; } = 100;
    public bool IsConnected { get; private set; }
    public IReadOnlyList<SimulatedService> Services => services;
    internal event Action? LinkChanged;

    public SimulatedService AddService(Guid uuid)
    {
        var service = new SimulatedService(this, uuid);
        services.Add(service);
        return service;
    }

    /// <summary>Drops the link (device reset, out of range); the central sees ConnectionStatusChanged.</summary>
    public void Disconnect() => SetConnected(false);

    internal bool Connect()
    {
        if (!IsConnected && !advertising) return false;
        SetConnected(true);
        return true;
    }

    void SetConnected(bool value)
    {
        lock (this)
        {
            if (IsConnected == value) return;
            IsConnected = value;
        }
        LinkChanged?.Invoke();
    }
}

public class SimulatedService
{
    readonly List<SimulatedCharacteristic> characteristics = new();

    internal SimulatedService(SimulatedPeripheral peripheral, Guid uuid) { Peripheral = peripheral; Uuid = uuid; }

    public SimulatedPeripheral Peripheral { get; }
    public Guid Uuid { get; }
    public IReadOnlyList<SimulatedCharacteristic> Characteristics => characteristics;

    public SimulatedCharacteristic AddCharacteristic(Guid uuid)
    {
        var characteristic = new SimulatedCharacteristic(Peripheral, uuid);
        characteristics.Add(characteristic);
        return characteristic;
    }
}

public class SimulatedCharacteristic
{
    internal readonly List<GattCharacteristic> Subscribers = new();

    internal SimulatedCharacteristic(SimulatedPeripheral peripheral, Guid uuid) { Peripheral = peripheral; Uuid = uuid; }

    public SimulatedPeripheral Peripheral { get; }
    public Guid Uuid { get; }
    /// <summary>Answers a GATT read; null makes reads fail.</summary>
    public Func<byte[]>? ReadHandler { get; set; }
    /// <summary>Receives the bytes each GATT write delivers (called on the writer's thread, in write order).</summary>
    public Action<byte[]>? WriteHandler { get; set; }
    /// <summary>Reads, writes and subscriptions are refused (AccessDenied) while the peripheral is not paired.</summary>
    public bool RequiresPairing { get; set; }
    public bool IsNotifying { get { lock (Subscribers) return Subscribers.Count > 0; } }

    /// <summary>Sends a notification to every central that enabled it; delivered in order, off the caller's thread.</summary>
    public void Notify(byte[] value)
    {
        if (!Peripheral.IsConnected) return;
        GattCharacteristic[] targets;
        lock (Subscribers) targets = Subscribers.ToArray();
        var copy = value.ToArray();
        foreach (var target in targets)
            Peripheral.Events.Post(() => target.RaiseValueChanged(copy));
    }
}
