// Stand-in for the Windows API: Windows.Devices.Bluetooth and .GenericAttributeProfile, served by
// the simulated peripherals registered in Windows.Devices.Bluetooth.Simulation.SimulatedPeripherals.
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Bluetooth.Simulation;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothConnectionStatus { Disconnected, Connected }
    public enum BluetoothCacheMode { Cached, Uncached }

    public sealed class BluetoothDeviceId
    {
        internal BluetoothDeviceId(string id) => Id = id;
        public string Id { get; }
    }

    public sealed class BluetoothLEConnectionParameters
    {
        internal BluetoothLEConnectionParameters(ushort interval, ushort latency, ushort linkTimeout)
        { ConnectionInterval = interval; ConnectionLatency = latency; LinkTimeout = linkTimeout; }
        public ushort ConnectionInterval { get; }
        public ushort ConnectionLatency { get; }
        public ushort LinkTimeout { get; }
    }

    public sealed class BluetoothLEPreferredConnectionParameters
    {
        internal BluetoothLEPreferredConnectionParameters(ushort interval, ushort latency, ushort linkTimeout)
        { MaxConnectionInterval = interval; ConnectionLatency = latency; LinkTimeout = linkTimeout; }
        public ushort MaxConnectionInterval { get; }
        public ushort ConnectionLatency { get; }
        public ushort LinkTimeout { get; }
        public static BluetoothLEPreferredConnectionParameters ThroughputOptimized { get; } = new(12, 0, 200);
    }

    public sealed class BluetoothLEPreferredConnectionParametersRequest : IDisposable
    {
        /// <summary>
        /// Disposing does nothing here and the requested parameters stay in force, whereas in
        /// Windows closing the request withdraws the preference.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>The host's Bluetooth radio: LE capable; its state is SimulatedPeripherals.RadioState.</summary>
    public sealed class BluetoothAdapter
    {
        public bool IsLowEnergySupported => true;
        /// <summary>
        /// This always yields an adapter that reports LE support, whereas Windows gives null when
        /// the machine has no Bluetooth adapter.
        /// </summary>
        public static IAsyncOperation<BluetoothAdapter?> GetDefaultAsync() => AsyncOperation<BluetoothAdapter?>.Run(() => new BluetoothAdapter());
        /// <summary>
        /// The radio's State is read once when it is fetched and does not change afterwards, while
        /// a Windows Radio follows the live state and raises StateChanged.
        /// </summary>
        public IAsyncOperation<Radios.Radio> GetRadioAsync() => AsyncOperation<Radios.Radio>.Run(() => new Radios.Radio(SimulatedPeripherals.RadioState));
    }

    public sealed class BluetoothLEDevice : IDisposable
    {
        readonly SimulatedPeripheral sim;
        BluetoothLEConnectionParameters parameters = new(24, 0, 400);
        bool disposed;

        BluetoothLEDevice(SimulatedPeripheral sim)
        {
            this.sim = sim;
            DeviceInformation = new DeviceInformation(sim);
            sim.LinkChanged += OnLinkChanged;
        }

        public static IAsyncOperation<BluetoothLEDevice?> FromIdAsync(string deviceId) => AsyncOperation<BluetoothLEDevice?>.Run(() =>
            SimulatedPeripherals.Find(p => string.Equals(p.Id, deviceId, StringComparison.OrdinalIgnoreCase)) is { } p ? new BluetoothLEDevice(p) : null);

        public string DeviceId => sim.Id;
        public string Name => sim.Name;
        public ulong BluetoothAddress => sim.Address;
        public BluetoothDeviceId BluetoothDeviceId => new(sim.Id);
        public DeviceInformation DeviceInformation { get; }
        public BluetoothConnectionStatus ConnectionStatus => !disposed && sim.IsConnected ? BluetoothConnectionStatus.Connected : BluetoothConnectionStatus.Disconnected;

        public event TypedEventHandler<BluetoothLEDevice, object?>? ConnectionStatusChanged;
        public event TypedEventHandler<BluetoothLEDevice, object?>? ConnectionParametersChanged;

        /// <summary>
        /// The cache mode is ignored and each call brings the link up, whereas Windows with Cached
        /// may answer from its cache without reaching the device; the same holds for the service's
        /// and the characteristic's reads below.
        /// </summary>
        public IAsyncOperation<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode = BluetoothCacheMode.Cached) =>
            AsyncOperation<GattDeviceServicesResult>.Run(Services);

        /// <summary>
        /// Access is always granted here, while Windows can report that it was denied.
        /// </summary>
        public IAsyncOperation<DeviceAccessStatus> RequestAccessAsync() => AsyncOperation<DeviceAccessStatus>.Run(() => DeviceAccessStatus.Allowed);

        public BluetoothLEConnectionParameters GetConnectionParameters()
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            return parameters;
        }

        public BluetoothLEPreferredConnectionParametersRequest RequestPreferredConnectionParameters(BluetoothLEPreferredConnectionParameters preferredConnectionParameters)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            var p = preferredConnectionParameters;
            // The request takes effect at once and exactly as given, whereas Windows treats it as
            // a preference that the link may not adopt.
            parameters = new(p.MaxConnectionInterval, p.ConnectionLatency, p.LinkTimeout);
            if (sim.IsConnected) sim.Events.Post(() => { if (!disposed) ConnectionParametersChanged?.Invoke(this, null); });
            return new();
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            // The simulated link is left up, whereas Windows can drop the connection once no open
            // device or service object keeps it in use.
            sim.LinkChanged -= OnLinkChanged;
        }

        /// <summary>Brings the link up as a GATT access does; false when the peripheral cannot be reached.</summary>
        internal bool Link()
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            return sim.Connect();
        }

        GattDeviceServicesResult Services() => Link()
            ? new(GattCommunicationStatus.Success, sim.Services.Select(s => new GattDeviceService(this, s)).ToList())
            : new(GattCommunicationStatus.Unreachable, []);

        void OnLinkChanged() => sim.Events.Post(() => { if (!disposed) ConnectionStatusChanged?.Invoke(this, null); });
    }
}

namespace Windows.Devices.Radios
{
    public enum RadioState { Unknown, On, Off, Disabled }

    public sealed class Radio
    {
        internal Radio(RadioState state) => State = state;
        public RadioState State { get; }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus { Success, Unreachable, ProtocolError, AccessDenied }
    public enum GattWriteOption { WriteWithResponse, WriteWithoutResponse }
    public enum GattClientCharacteristicConfigurationDescriptorValue { None, Notify, Indicate }

    public static class GattServiceUuids
    {
        public static Guid Battery { get; } = new("0000180f-0000-1000-8000-00805f9b34fb");
    }

    public static class GattCharacteristicUuids
    {
        public static Guid BatteryLevel { get; } = new("00002a19-0000-1000-8000-00805f9b34fb");
    }

    public sealed class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services) { Status = status; Services = services; }
        public GattCommunicationStatus Status { get; }
        public IReadOnlyList<GattDeviceService> Services { get; }
    }

    public sealed class GattCharacteristicsResult
    {
        internal GattCharacteristicsResult(GattCommunicationStatus status, IReadOnlyList<GattCharacteristic> characteristics) { Status = status; Characteristics = characteristics; }
        public GattCommunicationStatus Status { get; }
        public IReadOnlyList<GattCharacteristic> Characteristics { get; }
    }

    public sealed class GattReadResult
    {
        internal GattReadResult(GattCommunicationStatus status, IBuffer? value) { Status = status; Value = value; }
        public GattCommunicationStatus Status { get; }
        public IBuffer? Value { get; }
    }

    public sealed class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer value) => CharacteristicValue = value;
        public IBuffer CharacteristicValue { get; }
    }

    public sealed class GattDeviceService : IDisposable
    {
        readonly GattCharacteristic[] characteristics;

        internal GattDeviceService(BluetoothLEDevice device, SimulatedService sim)
        {
            Device = device;
            Uuid = sim.Uuid;
            characteristics = sim.Characteristics.Select(c => new GattCharacteristic(this, c)).ToArray();
        }

        public BluetoothLEDevice Device { get; }
        public Guid Uuid { get; }

        public IAsyncOperation<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode = BluetoothCacheMode.Cached) =>
            AsyncOperation<GattCharacteristicsResult>.Run(Characteristics);

        GattCharacteristicsResult Characteristics() => Device.Link()
            ? new(GattCommunicationStatus.Success, characteristics.ToList())
            : new(GattCommunicationStatus.Unreachable, []);

        /// <summary>Closing the service ends the notifications its characteristics subscribed to.</summary>
        public void Dispose()
        {
            foreach (var c in characteristics) c.Unsubscribe();
        }
    }

    public sealed class GattCharacteristic
    {
        readonly SimulatedCharacteristic sim;

        internal GattCharacteristic(GattDeviceService service, SimulatedCharacteristic sim) { Service = service; this.sim = sim; }

        public GattDeviceService Service { get; }
        public Guid Uuid => sim.Uuid;

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs>? ValueChanged;

        public IAsyncOperation<GattReadResult> ReadValueAsync(BluetoothCacheMode cacheMode = BluetoothCacheMode.Cached) =>
            AsyncOperation<GattReadResult>.Run(() =>
            {
                var status = Access();
                if (status == GattCommunicationStatus.Success && sim.ReadHandler is null) status = GattCommunicationStatus.ProtocolError;
                return status == GattCommunicationStatus.Success ? new(status, sim.ReadHandler!().AsBuffer()) : new(status, null);
            });

        public IAsyncOperation<GattCommunicationStatus> WriteValueAsync(IBuffer value, GattWriteOption writeOption = GattWriteOption.WriteWithResponse) =>
            AsyncOperation<GattCommunicationStatus>.Run(() =>
            {
                var status = Access();
                if (status == GattCommunicationStatus.Success && sim.WriteHandler is null) return GattCommunicationStatus.ProtocolError;
                if (status == GattCommunicationStatus.Success) sim.WriteHandler!(value.ToArray());
                return status;
            });

        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue) =>
            AsyncOperation<GattCommunicationStatus>.Run(() =>
            {
                var status = Access();
                if (status != GattCommunicationStatus.Success) return status;
                Unsubscribe();
                if (clientCharacteristicConfigurationDescriptorValue != GattClientCharacteristicConfigurationDescriptorValue.None)
                    lock (sim.Subscribers) sim.Subscribers.Add(this);
                return status;
            });

        GattCommunicationStatus Access() =>
            !Service.Device.Link() ? GattCommunicationStatus.Unreachable
            : sim.RequiresPairing && !sim.Peripheral.IsPaired ? GattCommunicationStatus.AccessDenied
            : GattCommunicationStatus.Success;

        internal void Unsubscribe() { lock (sim.Subscribers) sim.Subscribers.Remove(this); }
        internal void RaiseValueChanged(byte[] value) => ValueChanged?.Invoke(this, new GattValueChangedEventArgs(value.AsBuffer()));
    }
}
