/*
 * Connects the app to Bluetooth LE peripherals through the Windows Runtime APIs, handling
 * scanning, pairing, GATT setup and buffer exchange. A DeviceWatcher feeds matching devices into
 * peripheralInfos, which is keyed by Windows device id, and into the base class's
 * DiscoveredPeripherals list; Scan hands those peripherals to a single Rx observer. A peripheral
 * must be found by a scan before it can be connected. Connecting pairs with a PIN, resolves the
 * battery and SysaNex services and the TxRx and bulk characteristics, and enables notifications,
 * and a send only works after that. Notifications are passed to ProcessIncomingBufferAsync, and
 * DisconnectAsync clears all of the GATT state so the next connect builds it again.
 */
using Microsoft.Extensions.Caching.Memory;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Devices.Radios;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;
using IAdapter = Dalreren.Sysanex.Common.Adapters.IPeripheralAdapter;

namespace Dalreren.Sysanex.Common.Maui.Ble.Win
{
    /// <summary>
    /// The primary-constructor logger goes to the base adapter and is also captured here, where the
    /// methods below use it directly for debug and error logging.
    /// </summary>
    public class BleWinAdapter(ILoggingBroker<BleWinAdapter> logger) : BaseAdapter<BleWinAdapter>(logger), IAdapter
    {
        public ILineMonitor LineMonitor { get; set; }
        public Subject<(Peripheral peripheral, Variable variable)> NotifyPeripheralVariableSubject { get; } = new Subject<(Peripheral peripheral, Variable variable)>();
        public Subject<Peripheral> NotifyPeripheralStatusChanged { get; } = new Subject<Peripheral>();
        /// <summary>
        /// Holds the PIN of the latest pairing attempt, read by Custom_PairingRequested. It is
        /// empty when the peripheral has no PinCode.
        /// </summary>
        public string PassKey { get; private set; } = string.Empty;
        /// <summary>
        /// A non-null watcher is what IsScanning reports. Watcher events from any other sender are
        /// ignored.
        /// </summary>
        private DeviceWatcher? deviceWatcher = null; //only one device at a time
        /// <summary>
        /// The subscriber of the active Scan. Every Added, EnumerationCompleted and Stopped event
        /// reports to this observer.
        /// </summary>
        private IObserver<Peripheral>? scanningObserver = null;
        /// <summary>
        /// When this is null, every matching device is reported. Otherwise only the peripheral
        /// whose Id equals it is reported, and the scan then stops.
        /// </summary>
        private string? scanningName = null;
        /// <summary>
        /// Selector passed to DeviceInformation.CreateWatcher to limit enumeration to one
        /// protocol's association endpoints.
        /// </summary>
        private const string aqsAllBLEDevices = "(System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\")";
        /// <summary>
        /// Extra properties the watcher fetches with each DeviceInformation.
        /// </summary>
        private static readonly string[] requestedBLEProperties = {"System.Devices.Aep.DeviceAddress", "System.Devices.Aep.Bluetooth.Le.IsConnectable"};
        private readonly int E_DEVICE_NOT_AVAILABLE = unchecked((int)0x800710DF);
        /// <summary>
        /// Keyed by DeviceInformation.Id, ignoring case. Each entry bundles the device information,
        /// its Peripheral and any resolved GATT objects, and the list in DiscoveredPeripherals is
        /// kept in step with it.
        /// </summary>
        private readonly Dictionary<string, WinDeviceInformation> peripheralInfos = new Dictionary<string, WinDeviceInformation>(StringComparer.OrdinalIgnoreCase);

        public bool IsScanning
        {
            get { return !(deviceWatcher is null); }
        }

        /// <summary>
        /// Each subscription starts a new watcher, and the observable completes after the first
        /// enumeration pass, on a name match, when the watcher stops, or on cancellation. A second
        /// subscription while a scan is running throws InvalidOperationException.
        /// </summary>
        public IObservable<Peripheral> Scan(string? name = null, CancellationToken cancellationToken = default)
        {
            return Observable.Create<Peripheral>(
                (ob) =>
                {
                    if (IsScanning)
                        throw new InvalidOperationException("There is already an existing scan");
                    scanningObserver = ob;
                    scanningName = name;

                    // The handlers are attached before Start so that no early Added event is
                    // missed.
                    deviceWatcher = DeviceInformation.CreateWatcher(aqsAllBLEDevices, requestedBLEProperties, DeviceInformationKind.AssociationEndpoint);
                    deviceWatcher.Added += DeviceWatcher_Added;
                    deviceWatcher.Updated += DeviceWatcher_Updated;
                    deviceWatcher.Removed += DeviceWatcher_Removed;
                    deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
                    deviceWatcher.Stopped += DeviceWatcher_Stopped;

                    // Entries that are connected or still have handlers attached are kept; all others
                    // are removed from both collections before Start, so the two stay in step.
                    foreach (var stale in peripheralInfos.Where(kv => kv.Value.BluetoothLeDevice?.ConnectionStatus != BluetoothConnectionStatus.Connected && kv.Value.TxRxCharacteristic is null && kv.Value.BulkCharacteristic is null).ToList())
                    {
                        peripheralInfos.Remove(stale.Key);
                        DiscoveredPeripherals.Remove(stale.Value.Peripheral);
                    }

                    // Pruning has finished by this point, so the devices reported again are added
                    // back fresh.
                    deviceWatcher.Start();

                    // Cancellation stops the watcher and then completes the subscriber.
                    cancellationToken.Register(() =>
                    {
                        logger.LogDebug("Scan canceled.");
                        StopScan();
                        ob.OnCompleted();
                    });

                    // Disposing the subscription stops the watcher, unless the observable already
                    // completed after the first enumeration pass; StopScan and the token also stop it.
                    return () =>
                    {
                        // The identity check stops an old subscription's disposal from stopping a
                        // newer scan that replaced the observer.
                        if (scanningObserver == ob)
                            StopScan();
                    };
                });
        }
        public void StopScan()
        {
            // Locks on the instance, not on peripheralInfos. That is why StopScan can be called
            // from DeviceWatcher_Added while the handler holds the dictionary lock.
            lock (this)
            {
                if (deviceWatcher is not null)
                {
                    // Unregister the event handlers.
                    deviceWatcher.Added -= DeviceWatcher_Added;
                    deviceWatcher.Updated -= DeviceWatcher_Updated;
                    deviceWatcher.Removed -= DeviceWatcher_Removed;
                    deviceWatcher.EnumerationCompleted -= DeviceWatcher_EnumerationCompleted;
                    deviceWatcher.Stopped -= DeviceWatcher_Stopped;
                    // Detaching the handlers first means a stopped watcher raises nothing into
                    // this adapter.
                    deviceWatcher.Stop();
                    // Clearing the field makes IsScanning false and lets a later Scan start.
                    deviceWatcher = null;
                }
            }
        }
        public override bool IsConnected(Peripheral peripheral)
        {
            // Returns false for an unknown peripheral, and also for one never connected or since
            // disconnected, because DisconnectAsync nulls BluetoothLeDevice.
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
            if (deviceInfo is null)
                return false;
            return deviceInfo.BluetoothLeDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected;
        }
        public List<Peripheral> GetConnectedPeripherals()
        {
            // Only entries that hold a BluetoothLEDevice reporting Connected count. Discovered but
            // unconnected peripherals are left out.
            return peripheralInfos
                .Values
                .Where(
                    pi =>
                    {
                        var bleDevice = pi.BluetoothLeDevice;
                        if (bleDevice is null)
                            return false;
                        var connectionStatus = bleDevice.ConnectionStatus;
                        return connectionStatus == BluetoothConnectionStatus.Connected;
                    })
                .ToList()
                .Select(pi => pi.Peripheral).ToList();
        }
        public async Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
        {
            await InternalConnectAsync(peripheral, cancellationToken);
        }
        /// <summary>
        /// Returns the peripheral it connected. When the id is not in DiscoveredPeripherals yet, it
        /// first scans for that id and waits for the result.
        /// </summary>
        public async Task<Peripheral?> ConnectAsync(string peripheralId, CancellationToken cancellationToken)
        {
            var peripheral = DiscoveredPeripherals.FirstOrDefault(p => p.Id == peripheralId);
            if (peripheral is null)
            {
                // RunContinuationsAsynchronously stops the awaiting code from running inline on
                // the watcher's event thread, which is inside the dictionary lock.
                var tcs = new TaskCompletionSource<Peripheral?>(TaskCreationOptions.RunContinuationsAsynchronously);
                // A match completes the task with the peripheral. Enumeration ending or
                // cancellation without a match gives "Peripheral not found". No match within 10
                // seconds gives the Timeout operator's TimeoutException.
                Scan(peripheralId, cancellationToken)
                    .Timeout(TimeSpan.FromSeconds(10))
                    .Subscribe(p => tcs.TrySetResult(p), tcs.SetException,
                        () => tcs.TrySetException(new Exception("Peripheral not found")));
                peripheral = await tcs.Task;
            }

            await InternalConnectAsync(peripheral, cancellationToken);
            return peripheral;
        }
        /// <summary>
        /// Works in stages, and each stage is skipped when its result is already stored. A repeated
        /// call is therefore cheap, and a call after DisconnectAsync rebuilds everything. Any
        /// missing service or characteristic throws and leaves the earlier stages cached.
        /// </summary>
        private async Task InternalConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id) ?? throw new Exception("Peripheral not found in dictionary");
            // The BluetoothLEDevice is created once and reused. If FromIdAsync returns null,
            // pairing is skipped and the service stage throws.
            deviceInfo.BluetoothLeDevice ??= await BluetoothLEDevice.FromIdAsync(deviceInfo.DeviceInformation.Id);
            if (deviceInfo.BluetoothLeDevice is not null && !deviceInfo.DeviceInformation.Pairing.IsPaired)
            {
                PassKey = peripheral.PinCode ?? string.Empty;
                var customPairing = deviceInfo.DeviceInformation.Pairing.Custom;
                // The PIN handler is attached only for the length of PairAsync, so other pairings
                // never get this PassKey.
                customPairing.PairingRequested += Custom_PairingRequested;
                var pairingResult = await customPairing.PairAsync(DevicePairingKinds.ProvidePin);
                customPairing.PairingRequested -= Custom_PairingRequested;
                // AlreadyPaired counts as success as well as Paired. Any other status throws, for
                // example a rejected PIN.
                if (pairingResult.Status is not (DevicePairingResultStatus.Paired or DevicePairingResultStatus.AlreadyPaired))
                    throw new Exception($"Unable to pair {pairingResult.Status}");
            }
            if (deviceInfo.BatteryService == null || deviceInfo.SysaNexService == null)
            {
                if (deviceInfo.BluetoothLeDevice is null)
                    throw new Exception("Bluetooth adapter is null");
                // Uncached forces the services to be read from the device, not from the system
                // cache.
                var result = await deviceInfo.BluetoothLeDevice.GetGattServicesAsync(BluetoothCacheMode.Uncached);

                if (result.Status != GattCommunicationStatus.Success)
                {
                    throw new Exception($"Unable to get attributes {result.Status}");
                }
                // The access status is only logged. It does not affect whether the connection goes
                // ahead.
                var accessResult = await deviceInfo.BluetoothLeDevice.RequestAccessAsync();
                logger.LogDebug($"{accessResult}");

                // Both services are required. If the battery service is found but the SysaNex one
                // is not, BatteryService stays set and the next call queries again.
                deviceInfo.BatteryService = result.Services.FirstOrDefault(srv => srv.Uuid == GattServiceUuids.Battery) ?? throw new Exception("Battery service not found");
                deviceInfo.SysaNexService = result.Services.FirstOrDefault(srv => srv.Uuid == BionicBleConstants.ServiceGuid) ?? throw new Exception("Bionic Service not found");
            }
            if (deviceInfo.TxRxCharacteristic == null || deviceInfo.BulkCharacteristic == null)
            {
                // Cached mode is enough here because the service list was read uncached earlier in
                // this call.
                var resultDs = await deviceInfo.SysaNexService.GetCharacteristicsAsync(BluetoothCacheMode.Cached);
                if (resultDs.Status != GattCommunicationStatus.Success)
                    throw new Exception($"Unable to get bulk/toptx characteristics {resultDs.Status}");

                deviceInfo.TxRxCharacteristic = resultDs.Characteristics.FirstOrDefault(c => c.Uuid == BionicBleConstants.TxRxCharacteristicGuid) ?? throw new Exception("TXRX characteristic not found");
                deviceInfo.BulkCharacteristic = resultDs.Characteristics.FirstOrDefault(c => c.Uuid == BionicBleConstants.BulkCharacteristicGuid) ?? throw new Exception("Bulk characteristic not found");

                // Writing Notify to each characteristic's configuration descriptor makes the
                // device push value changes. The write status is discarded.
                if (deviceInfo.TxRxCharacteristic is not null)
                    _ = await deviceInfo.TxRxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                if (deviceInfo.BulkCharacteristic is not null)
                    _ = await deviceInfo.BulkCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);

                // Both handlers lead into Characteristic_ValueChanged and differ only in the
                // prefix used in logs.
                if (!(deviceInfo.TxRxCharacteristic is null))
                    deviceInfo.TxRxCharacteristic.ValueChanged += TxRxCharacteristic_ValueChanged;
                if (!(deviceInfo.BulkCharacteristic is null))
                    deviceInfo.BulkCharacteristic.ValueChanged += BulkCharacteristic_ValueChanged;

                // The connection-parameters event is used only on OS builds 22000 or later.
                // DisconnectAsync applies the same check before detaching it.
                if (deviceInfo.BluetoothLeDevice is not null && Environment.OSVersion.Version.Build >= 22000)
                    deviceInfo.BluetoothLeDevice.ConnectionParametersChanged += BluetoothLeDevice_ConnectionParametersChanged;
            }
        }

        /// <summary>
        /// Disconnects the discovered peripherals one after another in list order. A failure stops
        /// the loop at that peripheral.
        /// </summary>
        public async Task DisconnectAllAsync()
        {
            foreach (var peripheral in DiscoveredPeripherals)
                await DisconnectAsync(peripheral);
        }
        /// <summary>
        /// Turns notifications off only while still connected, because a descriptor write to a gone
        /// device would fail. It then detaches the handlers and disposes of and nulls every GATT
        /// object. The dictionary entry stays, so the next Scan prunes it as stale.
        /// </summary>
        public async Task DisconnectAsync(Peripheral peripheral)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id) ?? throw new Exception("Peripheral not found in dictionary");
            if (deviceInfo.TxRxCharacteristic is not null)
            {
                if (deviceInfo.BluetoothLeDevice is not null && deviceInfo.BluetoothLeDevice.ConnectionStatus == BluetoothConnectionStatus.Connected)
                    await deviceInfo.TxRxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                deviceInfo.TxRxCharacteristic.ValueChanged -= TxRxCharacteristic_ValueChanged;
            }
            if (deviceInfo.BulkCharacteristic is not null)
            {
                if (deviceInfo.BluetoothLeDevice is not null && deviceInfo.BluetoothLeDevice.ConnectionStatus == BluetoothConnectionStatus.Connected)
                    await deviceInfo.BulkCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                deviceInfo.BulkCharacteristic.ValueChanged -= BulkCharacteristic_ValueChanged;
            }

            if (deviceInfo.BluetoothLeDevice is not null && Environment.OSVersion.Version.Build >= 22000)
                deviceInfo.BluetoothLeDevice.ConnectionParametersChanged -= BluetoothLeDevice_ConnectionParametersChanged;

            deviceInfo.TxRxCharacteristic = null;
            deviceInfo.BulkCharacteristic = null;
            deviceInfo.SysaNexService?.Dispose();
            deviceInfo.SysaNexService = null;
            deviceInfo.BatteryService?.Dispose();
            deviceInfo.BatteryService = null;
            deviceInfo.BluetoothLeDevice?.Dispose();
            deviceInfo.BluetoothLeDevice = null;
        }
        public void ReConnect(EventHandler<PeripheralConnectedEventArgs> onConnect)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only logs the variable. Nothing is forwarded or published from this override.
        /// </summary>
        public override void InvokeVariableProcessed(Peripheral peripheral, Variable variable)
        {
            logger.LogDebug($"InvokeVariableProcessed {peripheral.Id} {variable.VariableType.Name} {variable.NumValue}");
        }

        /// <summary>
        /// Last value computed by RequestAccessAsync. It stays Unknown until that method has run
        /// once.
        /// </summary>
        private AdapterAccessState accessState = AdapterAccessState.Unknown;

        public async ValueTask<AdapterAccessState> RequestAccessAsync()
        {
            var adapter = await BluetoothAdapter.GetDefaultAsync();
            // A missing adapter, or one without Low Energy support, gives a null radio. The chain
            // below maps that to UnAvailable.
            var radio = adapter is { IsLowEnergySupported: true } ? await adapter.GetRadioAsync() : null;
            // Radio On maps to Available, and any other radio state maps to Disabled. The result
            // is also stored for GetAdapterAccessState.
            return accessState = radio is null ? AdapterAccessState.UnAvailable
                : radio.State == RadioState.On ? AdapterAccessState.Available : AdapterAccessState.Disabled;
        }

        public AdapterAccessState GetAdapterAccessState()
        {
            return accessState;
        }

        /// <summary>
        /// Returns -1 when either GATT call reports a failure status. It relies on BatteryService,
        /// which a completed connect sets.
        /// </summary>
        public async Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId, CancellationToken cancellationToken = default)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheralId) ?? throw new Exception("Peripheral not found in dictionary");
            var resultCh = await deviceInfo.BatteryService.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
            if (resultCh.Status == GattCommunicationStatus.Success)
            {
                var characteristic = resultCh.Characteristics.FirstOrDefault(c => c.Uuid == GattCharacteristicUuids.BatteryLevel)
                    ?? throw new Exception("Battery characteristic not found");
                var result = await characteristic.ReadValueAsync(BluetoothCacheMode.Cached);

                if (result.Status == GattCommunicationStatus.Success)
                {
                    // The bytes are reversed on little-endian hosts and then copied into a 4-byte
                    // buffer. For a single byte 0x4B the reversal changes nothing, the buffer
                    // becomes 4B 00 00 00, and ToInt32 gives 75. A value longer than four bytes
                    // makes Array.Copy throw.
                    CryptographicBuffer.CopyToByteArray(result.Value, out byte[]? data);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(data);
                    byte[] fourBytes = new byte[4];
                    Array.Copy(data, fourBytes, data.Length);

                    return BitConverter.ToInt32(fourBytes, 0);
                }
            }
            return -1;
        }
        /// <summary>
        /// Needs a completed connect, because TxRxCharacteristic is set only by
        /// InternalConnectAsync.
        /// </summary>
        public override Task SendBufferAsync(Peripheral peripheral, byte[] bytes, int packetPostDelay = 5, CancellationToken cancellationToken = default)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
            if (deviceInfo is null || deviceInfo.TxRxCharacteristic is null)
                throw new Exception("Peripheral or txrx characteristic not found in dictionary");
            return SendBufferWithCharacteristicAsync("txrx", bytes, deviceInfo.TxRxCharacteristic, packetPostDelay);
        }

        /// <summary>
        /// Same as SendBufferAsync, but uses the bulk characteristic and "bulk" as the log prefix.
        /// </summary>
        public override Task SendBulkBufferAsync(Peripheral peripheral, byte[] bytes, int packetPostDelay = 5)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
            if (deviceInfo is null || deviceInfo.BulkCharacteristic is null)
                throw new Exception("Peripheral or bulk characteristic not found in dictionary");
            return SendBufferWithCharacteristicAsync("bulk", bytes, deviceInfo.BulkCharacteristic, packetPostDelay);
        }
        /// <summary>
        /// SystemId falls back to "N/A" when the peripheral has no BluetoothLEDevice. The revision
        /// strings are read from the peripheral's own variables, one after another.
        /// </summary>
        public async Task<PeripheralInfo?> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken)
        {
            var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
            var modelInformation = new PeripheralInfo
            {
                SystemId = deviceInfo?.BluetoothLeDevice?.BluetoothDeviceId.Id?? "N/A",
                SerialNumber = peripheral.Id,
                ManufacturerName = "Össur",
                ModelNumber = peripheral.Model,
                FirmwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_FIRMWARE_REVISION"),
                SoftwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_SOFTWARE_REVISION"),
                HardwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_HARDWARE_REVISION"),
            };
            return modelInformation;
        }

        /// <summary>
        /// Writes without response and races the write against a 5-second delay. On a timeout the
        /// write is left pending and a TimeoutException is raised. Every failure is logged with its
        /// cause and rethrown as a generic "Error sending buffer" exception.
        /// </summary>
        private async Task SendBufferWithCharacteristicAsync(string prefix, byte[] bytes, GattCharacteristic characteristic, int packetPostDelay = 5)
        {
            logger.LogDebug($"{prefix}->{BitConverter.ToString(bytes)}");
            try
            {
                var buffer = bytes.AsBuffer();
                var resultTask = characteristic.WriteValueAsync(buffer, GattWriteOption.WriteWithoutResponse).AsTask();
                var timeoutTask = Task.Delay(5000); // Wait for 5 seconds

                if (await Task.WhenAny(resultTask, timeoutTask) == timeoutTask)
                {
                    throw new TimeoutException("Timeout sending buffer");
                }

                var result = await resultTask;
                // The line monitor records the buffer once the write finishes, before its status
                // is checked. A failed write is therefore still recorded as sent.
                LineMonitor?.SentBuffer(bytes);
                if (result != GattCommunicationStatus.Success)
                {
                    throw new Exception($"Error sending {prefix} buffer {result}");
                }
                // The pause of packetPostDelay milliseconds happens only after a successful write.
                // It spaces out consecutive packets.
                await Task.Delay(packetPostDelay);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Error sending {prefix} buffer");
                throw new Exception("Error sending buffer");
            }
        }
        /// <summary>
        /// Requires a non-empty name starting with "HF" or 'r'. For example, "HF01" and "r7" pass,
        /// while "hf01" and an empty name fail.
        /// </summary>
        private static bool IsBionicDevice(string? peripheralId)
        {
            return (!string.IsNullOrEmpty(peripheralId)) && (peripheralId.StartsWith("HF") || peripheralId.StartsWith('r'));
        }
        /// <summary>
        /// A linear search on Peripheral.Id, not a dictionary lookup by key. It returns the first
        /// match or null.
        /// </summary>
        private WinDeviceInformation? TryGetWinDeviceInfo(string peripheralId)
        {
            return peripheralInfos.Values.FirstOrDefault(deviceInfo => deviceInfo.Peripheral.Id == peripheralId);
        }
        private void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
        {
            if (sender == deviceWatcher)
            {
                logger.LogDebug($"No longer watching for devices");
                // Completes the scan subscriber only for the current watcher, not for one replaced
                // or stopped earlier.
                scanningObserver?.OnCompleted();
            }
        }
        private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
            if (sender == deviceWatcher)
            {
                logger.LogDebug($"Enumeration completed. Found {peripheralInfos.Count}");
                // Completing here ends the observable after the first enumeration pass; disposing
                // the subscription then stops the watcher.
                scanningObserver?.OnCompleted();
            }
        }
        /// <summary>
        /// Runs under the dictionary lock so that Added, Updated and Removed never change
        /// peripheralInfos at the same time. Exceptions are logged per device and do not end the
        /// scan.
        /// </summary>
        private void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
        {
            lock (peripheralInfos)
            {
                if (sender == deviceWatcher)
                {
                    if (IsBionicDevice(deviceInfo.Name))
                    {
                        try
                        {
                            // A device reported twice is added only once; one kept from an
                            // earlier scan is reported again.
                            if (!peripheralInfos.TryGetValue(deviceInfo.Id, out var known))
                            {
                                known = new WinDeviceInformation(deviceInfo, new Peripheral(deviceInfo.Name) { Adapter = this });
                                peripheralInfos.Add(deviceInfo.Id, known);
                                DiscoveredPeripherals.Add(known.Peripheral);

                                logger.LogDebug("Added " + deviceInfo.Id + ":" + deviceInfo.Name);
                            }
                            var peripheral = known.Peripheral;
                            // Before emitting a match, it stops the watcher so no further devices
                            // arrive. It then emits the match and completes, so the subscriber
                            // sees exactly one peripheral.
                            if (scanningName == null)
                                scanningObserver?.OnNext(peripheral);
                            else if (scanningName == peripheral.Id)
                            {
                                logger.LogDebug("Found what I'm looking for " + deviceInfo.Id + ":" + deviceInfo.Name);
                                StopScan();
                                scanningObserver?.OnNext(peripheral);
                                scanningObserver?.OnCompleted();
                            }
                        }
                        catch (Exception e)
                        {
                            logger.LogError(e, "Error scanning " + deviceInfo.Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies updates only to devices already known, whichever watcher sent them. Devices
        /// filtered out by name never get an entry.
        /// </summary>
        private void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfo)
        {
            lock (peripheralInfos)
            {
                if (peripheralInfos.TryGetValue(deviceInfo.Id, out var wdeviceInfo))
                {
                    wdeviceInfo?.DeviceInformation.Update(deviceInfo);
                    logger.LogTrace("Updated " + deviceInfo.Id);
                }
            }
        }
        /// <summary>
        /// Drops the device from both collections together, keeping them in step.
        /// </summary>
        private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfo)
        {
            lock (peripheralInfos)
            {
                if (peripheralInfos.TryGetValue(deviceInfo.Id, out _))
                {
                    DiscoveredPeripherals.Remove(peripheralInfos[deviceInfo.Id].Peripheral);
                    peripheralInfos.Remove(deviceInfo.Id);
                    logger.LogTrace($"Removed {deviceInfo.Id}");
                }
            }
        }
        /// <summary>
        /// A Disconnected status triggers DisconnectAsync to release the GATT state. The device is
        /// looked up by its DeviceId in peripheralInfos, which throws if there is no entry.
        /// </summary>
        private async void BluetoothLeDevice_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {

            logger.LogDebug($"Device {sender.Name}: {sender.ConnectionStatus}");
            if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
            {
                var peripheral = peripheralInfos[sender.DeviceId].Peripheral;
                await DisconnectAsync(peripheral);
            }
        }
        /// <summary>
        /// Logs the new link parameters. When the link timeout is above 200, it asks for
        /// throughput-optimized parameters.
        /// </summary>
        private void BluetoothLeDevice_ConnectionParametersChanged(BluetoothLEDevice sender, object args)
        {
            logger.LogDebug("Connection parameters changed");
            var result = sender.GetConnectionParameters();

            if (result is not null && sender.ConnectionStatus == BluetoothConnectionStatus.Connected)
            {
                logger.LogDebug($"Timeout:{result.LinkTimeout}, Interval:{result.ConnectionInterval}, Latency:{result.ConnectionLatency}");

                if (result.LinkTimeout > 200)
                {
                    logger.LogInformation($"LinkTimeout is greater than 200.  Will ask for {nameof(BluetoothLEPreferredConnectionParameters.ThroughputOptimized)}");
                    try
                    {
                        // The request can meet a device that is already disposed, so that case is
                        // caught and logged without being rethrown.
                        sender.RequestPreferredConnectionParameters(BluetoothLEPreferredConnectionParameters.ThroughputOptimized);
                    }
                    catch (ObjectDisposedException)
                    {
                        logger.LogError("BleDevice was disposed. This should not happen");
                    }
                }
            }
        }
        private void Custom_PairingRequested(DeviceInformationCustomPairing sender, DevicePairingRequestedEventArgs args)
        {
            logger.LogDebug("Pairing requested");

            // Answers the PIN prompt with the stored PassKey, trimmed, so " 1234 " is sent as
            // "1234".
            args.Accept(PassKey.Trim());

            logger.LogDebug("Pairing requested. Done");
        }
        private void BulkCharacteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            Characteristic_ValueChanged("bulk", sender, args);
        }
        private void TxRxCharacteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            Characteristic_ValueChanged("txrx", sender, args);
        }
        /// <summary>
        /// async void, so every failure must be caught here; an exception escaping an event handler
        /// would not reach any caller. The owning peripheral is found from the characteristic's
        /// service device id, and the raw bytes are passed to the base adapter.
        /// </summary>
        private async void Characteristic_ValueChanged(string prefix, GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            byte[] data = args.CharacteristicValue.ToArray();
            logger.LogDebug($"{prefix}<-{BitConverter.ToString(data)}");
            try
            {
                var sourceDevice = sender.Service.Device.DeviceId;
                var peripheral = peripheralInfos[sourceDevice].Peripheral;
                await ProcessIncomingBufferAsync(peripheral!, data);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Error processing {prefix} buffer");
            }
        }
    }
}
