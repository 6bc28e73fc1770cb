/*
 * Partial of a Windows Bluetooth LE peripheral adapter that discovers devices with a WinRT
 * DeviceWatcher, tracks them and sends and receives byte buffers over GATT characteristics. Scan()
 * starts the watcher and keeps a dictionary, peripheralInfos, in step with the base class's
 * DiscoveredPeripherals list. It pushes matching peripherals to the one active observer. Connect,
 * disconnect, battery, info and send calls all look up that dictionary entry by peripheral Id.
 * Notifications arriving on the txrx and bulk characteristics are routed back to
 * ProcessIncomingBufferAsync. Most calls need a prior scan or connect that created the entry, or
 * they throw or return defaults.
 */
using Microsoft.Extensions.Caching.Memory;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.Azure.AzureGenericProvision.Exceptions;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Thread = System.Threading.Thread;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;
using System;
using Microsoft.Extensions.Logging;


namespace Dalreren.Sysanex.Common.Maui.Ble.Win;

public partial class BleWinAdapter : BaseAdapter<BleWinAdapter>, IPeripheralAdapter
{
    /// <summary>
    /// Query handed to DeviceInformation.CreateWatcher so the watcher only reports association
    /// endpoints whose protocol id equals this value.
    /// </summary>
    private static readonly string aqsAllBLEDevices = "(System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\")";

    /// <summary>
    /// Extra device properties the watcher fetches for every result, alongside the default ones.
    /// </summary>
    private static readonly string[] requestedBLEProperties =
    [
        "System.Devices.Aep.DeviceAddress",
        "System.Devices.Aep.Bluetooth.Le.IsConnectable"
    ];

    private readonly IMemoryCache memoryCache;

    private readonly int E_DEVICE_NOT_AVAILABLE = -2147020577;

    private DeviceWatcher? deviceWatcher;
    /// <summary>
    /// Keyed by DeviceInformation.Id, ignoring case. The same entries are also searched by
    /// Peripheral.Id in TryGetWinDeviceInfo, so the two ids are kept in separate roles.
    /// </summary>
    private readonly Dictionary<string, WinDeviceInformation> peripheralInfos = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Observer and name filter of the current scan. StopScan does not clear them, but watcher
    /// handlers only use them when the event comes from the current deviceWatcher.
    /// </summary>
    private IObserver<Peripheral>? scanningObserver;
    private string? scanningName;



    public BleWinAdapter(IMemoryCache memoryCache, ILoggingBroker<BleWinAdapter> logger)
        : base(logger)
    {
        this.memoryCache = memoryCache;
        NotifyPeripheralVariableSubject = new Subject<(Peripheral peripheral, Variable variable)>();
        NotifyPeripheralStatusChanged = new Subject<Peripheral>();
        PassKey = string.Empty;
    }

    public Subject<(Peripheral peripheral, Variable variable)> NotifyPeripheralVariableSubject { get; }
    public Subject<Peripheral> NotifyPeripheralStatusChanged { get; }

    /// <summary>
    /// A scan counts as running exactly while a watcher exists. StopScan nulls it, which also lets
    /// the next Scan subscription start.
    /// </summary>
    public bool IsScanning => deviceWatcher != null;


    public ILineMonitor? LineMonitor { get; set; }

    public string PassKey { get; private set; }


    /// <summary>
    /// Cold observable: nothing is scanned until it is subscribed, and each subscription builds a
    /// fresh watcher. With a name, the scan ends at the first peripheral whose Id equals it.
    /// Without one, every matching device is pushed until initial enumeration completes.
    /// </summary>
    public IObservable<Peripheral> Scan(string? name = null, CancellationToken cancellationToken = default)
    {
        return Observable.Create<Peripheral>(
            ob =>
            {
                // Only one scan may run at a time, because the observer, filter and watcher are
                // single fields shared by all watcher handlers.
                if (IsScanning) throw new InvalidOperationException("There is already an existing scan");
                scanningObserver = ob;
                scanningName = name;
                deviceWatcher = DeviceInformation.CreateWatcher(aqsAllBLEDevices, requestedBLEProperties, DeviceInformationKind.AssociationEndpoint);

                deviceWatcher.Added += DeviceWatcher_Added;
                deviceWatcher.Updated += DeviceWatcher_Updated;
                deviceWatcher.Removed += DeviceWatcher_Removed;
                deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
                deviceWatcher.Stopped += DeviceWatcher_Stopped;

                // Results from any earlier scan are discarded before the new watcher starts, apart
                // from devices that are still connected.
                foreach (var stale in peripheralInfos.Where(kv => kv.Value.BluetoothLeDevice?.ConnectionStatus != BluetoothConnectionStatus.Connected).ToList())
                {
                    DiscoveredPeripherals.Remove(stale.Value.Peripheral);
                    peripheralInfos.Remove(stale.Key);
                }

                deviceWatcher.Start();
                // Cancelling the token stops the watcher and completes this subscriber.
                // ConnectAsync relies on this completion to report cancellation.
                cancellationToken.Register(() =>
                {
                    logger.LogDebug("Scan canceled.");
                    StopScan();
                    ob.OnCompleted();
                });

                // Disposing the subscription, which also happens when the observable ends, stops
                // the watcher this subscription started.
                var watcher = deviceWatcher;
                return () =>
                {
                    // The check keeps a late dispose of an old subscription from stopping a
                    // watcher that a newer Scan has since started.
                    if (deviceWatcher == watcher) StopScan();
                };
            }
        );
    }

    public void StopScan()
    {
        // Handlers are detached before Stop, so the Stopped event raised by this call does not
        // reach DeviceWatcher_Stopped.
        lock (this)
        {
            if (deviceWatcher != null)
            {
                deviceWatcher.Added -= DeviceWatcher_Added;
                deviceWatcher.Updated -= DeviceWatcher_Updated;
                deviceWatcher.Removed -= DeviceWatcher_Removed;
                deviceWatcher.EnumerationCompleted -= DeviceWatcher_EnumerationCompleted;
                deviceWatcher.Stopped -= DeviceWatcher_Stopped;
                deviceWatcher.Stop();
                deviceWatcher = null;
            }
        }
    }

    /// <summary>
    /// Returns false both for an unknown peripheral and for one already passed through
    /// DisconnectAsync, since that nulls BluetoothLeDevice.
    /// </summary>
    public override bool IsConnected(Peripheral peripheral)
    {
        var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
        if (deviceInfo == null) return false;

        return deviceInfo.BluetoothLeDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected;
    }

    /// <summary>
    /// Only entries whose BluetoothLeDevice reports Connected are returned. Disconnected and
    /// never-connected ones are skipped.
    /// </summary>
    public List<Peripheral> GetConnectedPeripherals()
    {
        return peripheralInfos.Values
            .Where(pi => pi.BluetoothLeDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected)
            .ToList()
            .Select(pi => pi.Peripheral!)
            .ToList();
    }

    public async Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
    {
        await InternalConnectAsync(peripheral, cancellationToken);
    }

    /// <summary>
    /// Uses an already discovered peripheral if its Id matches. Otherwise it runs a filtered scan
    /// for up to 10 seconds and then connects. Whichever Try* call runs first decides the task; for
    /// example, a found peripheral followed by completion leaves the result in place.
    /// </summary>
    public async Task<Peripheral> ConnectAsync(string peripheralId, CancellationToken cancellationToken)
    {
        var peripheral = DiscoveredPeripherals.FirstOrDefault(p => p.Id == peripheralId);
        if (peripheral == null)
        {
            var tcs = new TaskCompletionSource<Peripheral>(TaskCreationOptions.RunContinuationsAsynchronously);
            Scan(peripheralId, cancellationToken)
                .Timeout(TimeSpan.FromSeconds(10))
                .Subscribe(p => tcs.TrySetResult(p), ex => tcs.TrySetException(ex), () =>
                {
                    // Completion without a match happens when enumeration finishes or the token
                    // fires; only the latter is reported as cancellation.
                    if (cancellationToken.IsCancellationRequested) tcs.TrySetCanceled(cancellationToken);
                    else tcs.TrySetException(new InvalidOperationException("Peripheral not found"));
                });

            peripheral = await tcs.Task;
        }

        await InternalConnectAsync(peripheral, cancellationToken);

        return peripheral;
    }

    /// <summary>
    /// Accepts the pairing request using PassKey with surrounding spaces trimmed. With the
    /// constructor's value this is an empty string.
    /// </summary>
    private void Custom_PairingRequested(DeviceInformationCustomPairing sender, DevicePairingRequestedEventArgs args)
    {
        logger.LogDebug("Pairing requested");

        args.Accept(PassKey.Trim());
        logger.LogDebug("Pairing requested. Done: " + PassKey);
    }


    public async Task DisconnectAllAsync()
    {
        foreach (var peripheral in DiscoveredPeripherals)
        {
            await DisconnectAsync(peripheral);
        }
    }

    /// <summary>
    /// Turns notifications off while the link is still connected, detaches every handler, then
    /// disposes services and the device and nulls them. The dictionary entry and the peripheral
    /// stay listed, so a later connect can reuse them.
    /// </summary>
    public async Task DisconnectAsync(Peripheral peripheral)
    {
        var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);
        if (deviceInfo == null) throw new Exception("Peripheral not found in dictionary");

        if (deviceInfo.TxRxCharacteristic != null)
        {
            if (deviceInfo.BluetoothLeDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected)
            {
                // Writing None to the client characteristic configuration descriptor asks the
                // device to stop notifying. It is skipped once disconnected, since the write would
                // have no link to go over.
                var status = await deviceInfo.TxRxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
            }

            if (deviceInfo.TxRxCharacteristic != null)
            {
                deviceInfo.TxRxCharacteristic.ValueChanged -= TxRxCharacteristic_ValueChanged;
            }
        }

        if (deviceInfo.BulkCharacteristic != null)
        {
            if (deviceInfo.BluetoothLeDevice?.ConnectionStatus == BluetoothConnectionStatus.Connected)
            {
                var status = await deviceInfo.BulkCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
            }

            if (deviceInfo.BulkCharacteristic != null)
            {
                deviceInfo.BulkCharacteristic.ValueChanged -= BulkCharacteristic_ValueChanged;
            }
        }

        if (deviceInfo.BluetoothLeDevice != null)
        {
            // ConnectionParametersChanged is only detached on builds at or above this number,
            // matching where the handler is expected to have been attached.
            if (Environment.OSVersion.Version.Build >= 22000)
            {
                deviceInfo.BluetoothLeDevice.ConnectionParametersChanged -= BluetoothLeDevice_ConnectionParametersChanged;
            }
        }

        deviceInfo.TxRxCharacteristic = null;
        deviceInfo.BulkCharacteristic = null;
        deviceInfo.SysaNexService?.Dispose();
        deviceInfo.SysaNexService = null;
        deviceInfo.BatteryService?.Dispose();
        deviceInfo.BatteryService = null;
        deviceInfo.BluetoothLeDevice?.Dispose();
        deviceInfo.BluetoothLeDevice = null;
    }

    public override void InvokeVariableProcessed(Peripheral peripheral, Variable variable)
    {
        logger.LogDebug($"InvokeVariableProcessed {peripheral.Id} {variable.VariableType.Name} {variable.NumValue}");
    }


    /// <summary>
    /// Returns -1 when the service's characteristic list or the read itself does not succeed. It
    /// throws when the peripheral is unknown or has no battery level characteristic.
    /// </summary>
    public async Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId)
    {
        const int emptyValue = -1;
        var deviceInfo = TryGetWinDeviceInfo(peripheralId);

        if (deviceInfo == null)
            throw new Exception("Peripheral not found in dictionary");

        // The characteristic list may come from the system cache, but the value below is read
        // uncached so each call returns a fresh level.
        var charList = await deviceInfo.BatteryService.GetCharacteristicsAsync(BluetoothCacheMode.Cached);

        if (charList.Status != GattCommunicationStatus.Success)
        {
            return emptyValue;
        }

        var c = charList.Characteristics.FirstOrDefault(c => c.Uuid == GattCharacteristicUuids.BatteryLevel);
        if(c == null)
        {
            throw new Exception("Battery characteristic not found");
        }

        var r = await c.ReadValueAsync(BluetoothCacheMode.Uncached);

        if (r.Status != GattCommunicationStatus.Success)
        {
            return emptyValue;
        }

        // The value bytes go into the low end of a 4-byte array read as Int32. For example, a
        // single byte 0x5A is unchanged by Reverse, lands in value[0], and gives 90 on a
        // little-endian machine.
        var value = new byte[4];
        CryptographicBuffer.CopyToByteArray(r.Value, out var lostByte);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(lostByte);
        Array.Copy(lostByte, value, lostByte.Length);

        return BitConverter.ToInt32(value, 0);
    }

    /// <summary>
    /// Requires a prior connection that set TxRxCharacteristic, otherwise it throws before anything
    /// is written.
    /// </summary>
    public override Task SendBufferAsync(Peripheral peripheral, byte[] bytes, int packetPostDelay = 5)
    {
        var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);

        if (deviceInfo == null || deviceInfo.TxRxCharacteristic == null)
            throw new Exception("Peripheral or txrx characteristic not found in dictionary");

        return SendBufferWithCharacteristicAsync("txrx", bytes, deviceInfo.TxRxCharacteristic, packetPostDelay);
    }

    public override Task SendBulkBufferAsync(Peripheral peripheral, byte[] bytes, int packetPostDelay = 5)
    {
        var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);

        if (deviceInfo == null || deviceInfo.BulkCharacteristic == null)
            throw new Exception("Peripheral or bulk characteristic not found in dictionary");

        return SendBufferWithCharacteristicAsync("bulk", bytes, deviceInfo.BulkCharacteristic, packetPostDelay);
    }

    /// <summary>
    /// Results are cached under the peripheral Id with no expiry set here, so only the first call
    /// reads the three revision variables from the device. SystemId falls back to "N/A" when there
    /// is no entry or no open device.
    /// </summary>
    public async Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken)
    {
        if (memoryCache.TryGetValue(peripheral.Id, out PeripheralInfo? pi))
        {
            return pi!;
        }

        var deviceInfo = TryGetWinDeviceInfo(peripheral.Id);

        var rv = new PeripheralInfo
        {
            SystemId = deviceInfo?.BluetoothLeDevice?.BluetoothDeviceId.Id ?? "N/A",
            SerialNumber = peripheral.Id,
            ManufacturerName = "Össur",
            ModelNumber = peripheral.Model,
            FirmwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_FIRMWARE_REVISION"),
            SoftwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_SOFTWARE_REVISION"),
            HardwareRevision = await peripheral.GetVariableValueAsync<string>("VAR.BASE_DIS_HARDWARE_REVISION")
        };

        memoryCache.Set(peripheral.Id, rv);

        return rv;
    }

    /// <summary>
    /// Writes the whole buffer as one write without response and waits up to 5000 ms for it. On
    /// success it pauses packetPostDelay milliseconds, so back-to-back calls are spaced by at least
    /// that. Any failure is logged with its details and then rethrown as a plain Exception with a
    /// fixed message.
    /// </summary>
    private async Task SendBufferWithCharacteristicAsync(string prefix, byte[] bytes, GattCharacteristic characteristic, int packetPostDelay = 5)
    {
        logger.LogDebug(prefix + "->" + BitConverter.ToString(bytes));
        try
        {
            var buffer = bytes.AsBuffer();

            var resultTask = characteristic.WriteValueAsync(buffer, GattWriteOption.WriteWithoutResponse).AsTask();
            var timeoutTask = Task.Delay(5000);

            // On timeout the write task is left running and not awaited. Only the caller sees the
            // TimeoutException, wrapped by the catch below.
            if (await Task.WhenAny(resultTask, timeoutTask) == timeoutTask)
            {
                throw new TimeoutException("Timeout sending buffer");
            }

            var result = await resultTask;

            // The line monitor is told before the status is checked, so it also sees buffers whose
            // write reported a failure status.
            LineMonitor?.SentBuffer(bytes);
            if (result != GattCommunicationStatus.Success)
            {
                throw new Exception($"Error sending {prefix} buffer {result}");
            }

            await Task.Delay(packetPostDelay);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"Error sending {prefix} buffer");
            throw new Exception("Error sending buffer");
        }
    }

    /// <summary>
    /// Decides which advertised names count as this adapter's devices, using a case-sensitive
    /// prefix check. For example, "HF01" and "r7" pass, while "hf01" and an empty name do not.
    /// </summary>
    private static bool IsBionicDevice(string peripheralId)
    {
        return !string.IsNullOrEmpty(peripheralId) && (peripheralId.StartsWith("HF") || peripheralId.StartsWith('r'));
    }

    private WinDeviceInformation? TryGetWinDeviceInfo(string peripheralId)
    {
        // Linear search by Peripheral.Id rather than by the dictionary key. It returns null when
        // no entry matches.
        return peripheralInfos.Values.FirstOrDefault(deviceInfo => deviceInfo.Peripheral!.Id == peripheralId);
    }

    /// <summary>
    /// Ending the current watcher completes the scan observer, which disposes the subscription and
    /// runs the scan's stop action.
    /// </summary>
    private void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
    {
        if (sender == deviceWatcher)
        {
            logger.LogDebug("No longer watching for devices");
            scanningObserver?.OnCompleted();
        }
    }

    /// <summary>
    /// A scan therefore lasts only through the watcher's initial enumeration. Devices appearing
    /// later are not pushed to the observer.
    /// </summary>
    private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
    {
        if (sender == deviceWatcher)
        {
            logger.LogDebug($"Enumeration completed. Found {peripheralInfos.Count}");
            scanningObserver?.OnCompleted();
        }
    }

    private void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
    {
        // Watcher events arrive on background threads, so the dictionary and discovered list are
        // changed under this lock. The same lock is used by Updated and Removed.
        lock (peripheralInfos)
        {
            if (sender == deviceWatcher && IsBionicDevice(deviceInfo.Name))
            {
                try
                {
                    // A device seen again, for example a still-connected one kept through a
                    // rescan, reuses its entry, so no duplicate peripheral is added.
                    if (!peripheralInfos.TryGetValue(deviceInfo.Id, out var known))
                    {
                        var peripheral = new Peripheral(deviceInfo.Name)
                        {
                            Adapter = this
                        };

                        known = new WinDeviceInformation(deviceInfo, peripheral);
                        peripheralInfos.Add(deviceInfo.Id, known);
                        DiscoveredPeripherals.Add(peripheral);
                        logger.LogDebug("Added " + deviceInfo.Id + ":" + deviceInfo.Name);
                    }

                    // With no name filter, every device is emitted, a connected one kept from an
                    // earlier scan too. With a filter, only an exact Id match is emitted, and it
                    // ends the scan.
                    if (scanningName == null)
                    {
                        scanningObserver?.OnNext(known.Peripheral);
                    }
                    else if (scanningName == known.Peripheral.Id)
                    {
                        logger.LogDebug("Found what I'm looking for " + deviceInfo.Id + ":" + deviceInfo.Name);
                        // The watcher is stopped before OnNext, so no further Added event can push
                        // a second match into this observer.
                        StopScan();
                        scanningObserver?.OnNext(known.Peripheral);
                        scanningObserver?.OnCompleted();
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error scanning " + deviceInfo.Name);
                }
            }
        }
    }

    private void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfo)
    {
        lock (peripheralInfos)
        {
            // Updates for devices not kept, such as ones filtered out by IsBionicDevice, are
            // ignored.
            if (peripheralInfos.TryGetValue(deviceInfo.Id, out var winDeviceInformation))
            {
                winDeviceInformation?.DeviceInformation.Update(deviceInfo);
                logger.LogTrace("Updated " + deviceInfo.Id);
            }
        }
    }

    private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfo)
    {
        lock (peripheralInfos)
        {
            // Removal drops the device from both collections, even when it was connected. A later
            // IsConnected or send for it then finds no entry.
            if (peripheralInfos.TryGetValue(deviceInfo.Id, out var winDeviceInformation))
            {
                DiscoveredPeripherals.Remove(peripheralInfos[deviceInfo.Id].Peripheral);
                peripheralInfos.Remove(deviceInfo.Id);
                logger.LogTrace($"Removed {deviceInfo.Id}");
            }
        }
    }

    /// <summary>
    /// async void event handler: an exception thrown by DisconnectAsync here is not observed by any
    /// caller. The lookup uses BluetoothLEDevice.DeviceId as the dictionary key.
    /// </summary>
    private async void BluetoothLeDevice_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
    {
        logger.LogDebug($"Device {sender.Name}: {sender.ConnectionStatus}");

        if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
        {
            if (peripheralInfos.TryGetValue(sender.DeviceId, out var info))
            {
                await DisconnectAsync(info.Peripheral);
            }
        }
    }

    private void BluetoothLeDevice_ConnectionParametersChanged(BluetoothLEDevice sender, object args)
    {
        logger.LogDebug("Connection parameters changed");

        var connectionParameters = sender.GetConnectionParameters();
        if (connectionParameters != null && sender.ConnectionStatus == BluetoothConnectionStatus.Connected)
        {
            logger.LogDebug($"Timeout:{connectionParameters.LinkTimeout}, Interval:{connectionParameters.ConnectionInterval}, Latency:{connectionParameters.ConnectionLatency}");
            // When the reported link timeout exceeds 200, the adapter asks for
            // throughput-optimized parameters. Smaller values are only logged.
            if (connectionParameters.LinkTimeout > 200)
            {
                logger.LogInformation("LinkTimeout is greater than 200.  Will ask for ThroughputOptimized");
                try
                {
                    sender.RequestPreferredConnectionParameters(BluetoothLEPreferredConnectionParameters.ThroughputOptimized);
                }
                catch (ObjectDisposedException)
                {
                    logger.LogError("BleDevice was disposed. This should not happen");
                }
            }
        }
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
    /// Both characteristics share this path, and only the log prefix differs. The buffer is copied
    /// out of the event args before the first await, because the args are only read at that point.
    /// </summary>
    private async void Characteristic_ValueChanged(string prefix, GattCharacteristic sender, GattValueChangedEventArgs args)
    {
        var buffer = args.CharacteristicValue.ToArray();
        logger.LogDebug(prefix + "<-" + BitConverter.ToString(buffer));
        // An unknown device id and processing errors are only logged.
        try
        {
            string deviceId = sender.Service.Device.DeviceId;
            var peripheral = peripheralInfos[deviceId].Peripheral;
            await ProcessIncomingBufferAsync(peripheral, buffer);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error processing " + prefix + " buffer");
        }
    }
}
