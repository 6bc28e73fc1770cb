/*
 * Simulates a peripheral adapter in memory so the app can run without real hardware. Scan emits a
 * fixed list of test ids 500 ms apart. Connecting registers a peripheral, seeds its variables in
 * DummyVariableHandler and raises a status change. A 200 ms timer produces random readings for
 * each peripheral's notification-enabled variable ids, which GetVariableAsync adds or clears.
 * Those readings go out through NotifyPeripheralVariableSubject, the same subject that carries
 * values passed to InvokeVariableProcessed. Reports, actions and buffer sends are answered with
 * generated data after short delays instead of device traffic.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CodingSeb.ExpressionEvaluator;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Action = Dalreren.Sysanex.Common.Models.Actions.Action;

namespace Dalreren.Sysanex.Common.Adapters;

public class DummyAdapter : BaseAdapter<DummyAdapter>, IPeripheralAdapter
{
    /// <summary>
    /// Ids that Scan emits in this order, or the single id when Scan is given one of these as its
    /// name.
    /// </summary>
    public static readonly string[] TestPeripheralIds =
        { "209999", "399999", "519999", "549999", "749999", "349999", "369999", "379999" };

    private readonly DummyVariableHandler dummyVariableHandler;
    /// <summary>
    /// Keyed by the device-info name looked up from a peripheral id; the indexer in InitVariables
    /// throws KeyNotFoundException for any device name other than these three.
    /// </summary>
    private readonly Dictionary<string, string> Firmwares = new()
    {
        { "PROPRIO_FOOT", "PFM1.00.999" },
        { "RHEO_KNEE", "RKK4MMT0000999" },
        { "POWER_KNEE", "PKK3.MMT.00.999" },
    };

    /// <summary>
    /// Maps a peripheral id to the variable ids with notifications enabled; written by
    /// GetVariableAsync and DisconnectAsync, read by the 200 ms timer.
    /// </summary>
    private ConcurrentDictionary<string, ImmutableArray<long>> notifiers = new();

    public DummyAdapter(ILoggingBroker<DummyAdapter> logger) : base(logger)
    {
        dummyVariableHandler = new DummyVariableHandler(this, TimeSpan.FromMilliseconds(100));

        // The subscription starts in the constructor, so readings flow as soon as any notifier is
        // registered, whether or not the peripheral is connected.
        Observable
            .Interval(TimeSpan.FromMilliseconds(200))
            .SelectMany(_ =>
            {
                // Each 200 ms tick emits readings for every peripheral with notifications enabled;
                // with no notifiers it emits nothing.
                var readings = new List<(Peripheral, Variable)>();
                // ConcurrentDictionary allows enumeration while other threads add or remove
                // entries, but a tick may or may not see changes made during it.
                foreach (var notifier in notifiers)
                {
                    readings.AddRange(notifier.Value
                        .ToImmutableArray()
                        .Select(variableId =>
                        {
                            var variable = new Variable(variableId);
                            // Random.Next excludes its upper bound, so values fall in [MinValue,
                            // MaxValue - 1] after truncation to int.
                            variable.NumValue = Random.Shared.Next((int)variable.VariableType.MinValue, (int)variable.VariableType.MaxValue);
                            // Each reading carries a new Peripheral holding only the id, not the
                            // instance that was connected.
                            return (new Peripheral{ Id = notifier.Key }, variable);
                        }));
                }

                return readings;
            })
            .Subscribe(NotifyPeripheralVariableSubject!);
    }

    public ILineMonitor LineMonitor { get; set; }

    public bool IsReady => true;

    public bool IsScanning { get; private set; }
    
    /// <summary>
    /// Replaced as a whole through ImmutableInterlocked, so readers always see a complete snapshot
    /// without locking.
    /// </summary>
    private ImmutableArray<Peripheral> ConnectedPeripherals = [];
    
    public Subject<(Peripheral, Variable)> NotifyPeripheralVariableSubject { get; } = new();
    public Subject<Peripheral> NotifyPeripheralStatusChanged { get; } = new();
    
    /// <summary>
    /// Feeds the same subject as the timer, so subscribers receive processed values and random
    /// readings on one stream.
    /// </summary>
    public override void InvokeVariableProcessed(Peripheral peripheral, Variable variable)
    {
        NotifyPeripheralVariableSubject?.OnNext((peripheral, variable));
    }
    
    private void InvokePeripheralConnectionStatusChanged(Peripheral peripheral)
    {
        NotifyPeripheralStatusChanged.OnNext(peripheral);
    }
    
    /// <summary>
    /// Copies the current snapshot into a new list, so callers can modify the result without
    /// touching adapter state.
    /// </summary>
    public List<Peripheral> GetConnectedPeripherals()
    {
        var connectedPeripherals = ConnectedPeripherals;
        var array = new Peripheral[connectedPeripherals.Length];
        connectedPeripherals.CopyTo(array.AsSpan());
        
        return array.ToList();
    }

    /// <summary>
    /// Runs on each scan hit and again on each connect, so a scanned peripheral that is later
    /// connected is seeded twice.
    /// </summary>
    protected virtual void InitVariables(Peripheral peripheral)
    {
        var deviceInfo = BionicConstants.Instance.GetDeviceInfo(peripheral.Id);
        var version = Firmwares[deviceInfo.Name];

        dummyVariableHandler
            .AddVariable(peripheral, "BASE_BIONIC_CONST_VERSION", BionicConstants.Instance.Version)
            .AddVariable(peripheral, "BASE_DIS_FIRMWARE_REVISION", version)
            .AddVariable(peripheral, "LEG_GROUND_REACTION_FORCE", 1000, true, variable =>
            {
                // The value passed to Set is (NumValue + 11) % 100; starting from 1000 that gives
                // 11, then 22 if Set stores it.
                variable.Set((variable.NumValue + 11) % 100);
                return variable;
            })
            .AddVariable(peripheral, "LEG_STEP_COUNT", 1000, true, variable =>
            {
                variable.Set(variable.NumValue + 11);
                return variable;
            })
            .AddVariable(peripheral, "BASE_BATTERY_LEVEL", 50, true, variable =>
            {
                // Counts up by one and wraps: 50, 51, … 99, 0.
                variable.Set((variable.NumValue + 1) % 100);
                return variable;
            });
    }

    /// <summary>
    /// The dummy never needs permission, so both the state query and the access request report
    /// Available.
    /// </summary>
    public AdapterAccessState GetAdapterAccessState()
    {
        return AdapterAccessState.Available;
    }

    public ValueTask<AdapterAccessState> RequestAccessAsync()
    {
        return ValueTask.FromResult(AdapterAccessState.Available);
    }

    public override Task GetReportAsync(Peripheral peripheral, long rid, EventHandler<ReportEventArgs> handler)
    {
        // The 500 ms delay stands in for device latency; the returned task finishes only after the
        // handler has been invoked.
        return Task.Run(async () =>
        {
            await Task.Delay(500);
            
            var report = Report.ReportFromId(rid);
            
            logger.LogDebug($"GetReport {report?.DeviceReportId}");

            // A directly generated report is preferred; the bulk path is tried only when
            // CreateReport returns null.
            var output = DummyReportHelper.CreateReport(report, 10);

            if (output == null)
            {
                var bulk = DummyReportHelper.GetBulkForReport(report!);
                output = Report.ReportFromBulk((report!).ReportId, bulk, report!.Peripheral);

                if (output == null)
                {
                    // The handler is told about the failure before the throw, so callers using
                    // only the callback still see it while the task faults.
                    var ex = new Exception("Unsupported report:" + rid);
                    handler.Invoke(this, new ReportEventArgs { Exception = ex });
                    throw ex;
                }
            }

            output.PeripheralId = report!.PeripheralId;
            handler.Invoke(this, new ReportEventArgs { Report = output });
        });
    }

    /// <summary>
    /// Never invokes resp; readings for enabled variables arrive later through the timer instead.
    /// If both flags are set, enabling wins because it is checked first.
    /// </summary>
    public override Task GetVariableAsync(Peripheral peripheral, long variableId, byte flags, EventHandler<GetVariableEventArgs> resp)
    {
        if ((flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0)
        {
            notifiers.AddOrUpdate(peripheral.Id, [variableId], (key, oldValue) =>
            {
                // oldValue is a local copy of the stored array, so the updated value has to be
                // returned for AddOrUpdate to store it. ImmutableArray.Add does not deduplicate,
                // so enabling the same id twice yields two readings per tick.
                ImmutableInterlocked.Update(ref oldValue, (set, value) => set.Add(value), variableId);
                return oldValue;
            });
        }
        else if ((flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION) > 0)
        {
            // Disabling clears every notification for the peripheral, not just variableId.
            notifiers.TryRemove(peripheral.Id, out _);
        }

        return Task.CompletedTask;
    }

    public override bool IsConnected(Peripheral peripheral)
    {
        return PeripheralIsConnected(peripheral.Id);
    }
    
    private bool PeripheralIsConnected(string peripheralId)
    {
        // Ids are matched case-insensitively.
        return ConnectedPeripherals.Any(p =>
            p.Id.Equals(peripheralId, StringComparison.OrdinalIgnoreCase));
    }

    public override async Task<bool> SetVariableAsync(Peripheral peripheral, Variable variable, bool confirm = false)
    {
        // The handler's stored value is updated before the base call runs.
        dummyVariableHandler.SetVariable(peripheral, variable);
        return await base.SetVariableAsync(peripheral, variable, confirm);
    }

    public override Task StartActionAsync(Peripheral peripheral, Action action, EventHandler<ActionEventArgs> resp)
    {
        logger.LogDebug("StartAction " + action.Name);

        if (action.Parameters?.Length > 0)
        {
            for (var i = 0; i < action.Parameters.Length; i++)
            {
                var param = action.Parameters[i];
                logger.LogDebug($"  param {i} {param.GetType().Name}:{param}");
            }
        }

        action.Status = ActionStatus.Running;
        // The first callback reports Running and connected synchronously, before the method
        // returns.
        resp.Invoke(this,
            new ActionEventArgs
                { ConnectionStatus = ConnectionStatus.Connected, Action = action, Peripheral = peripheral });
        // Not awaited: the returned task completes at once, and progress arrives on a pool thread
        // roughly every 100 ms, reporting 0, 10, … 90 and then Completed.
        Task.Run(() =>
            {
                for (var i = 0; i < 10; i++)
                {
                    Task.Delay(100).Wait();
                    action.Progress = (ushort)(10 * i);
                    resp.Invoke(this, new ActionEventArgs { Action = action, Peripheral = peripheral });
                }

                action.Status = ActionStatus.Completed;
                resp.Invoke(this, new ActionEventArgs { Action = action, Peripheral = peripheral });
            }
        );
        return Task.CompletedTask;
    }

    public Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
    {
        peripheral.Adapter = this;
        InitVariables(peripheral);
        
        // ImmutableArray.Add does not check for duplicates, so connecting the same peripheral
        // twice lists it twice.
        ImmutableInterlocked.Update(ref ConnectedPeripherals, (set, item) => set.Add(item), peripheral);

        InvokePeripheralConnectionStatusChanged(peripheral);
        
        return Task.CompletedTask;
    }
    
    public Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId, CancellationToken cancellationToken = default)
    {
        // Random.Next(1, 100) yields 1–99; a disconnected id reads as 0.
        return PeripheralIsConnected(peripheralId) 
            ? Task.FromResult(Random.Shared.Next(1, 100))
            : Task.FromResult(0);
    }

    public async Task<Peripheral> ConnectAsync(string connectionString, CancellationToken cancellationToken = default)
    {
        // A peripheral known from a scan or earlier connect is reused; otherwise a new one is
        // created and recorded as discovered.
        var peripheral = GetKnownPeripheral(connectionString);
        if (peripheral is null)
        {
            peripheral = new Peripheral(connectionString);
            base.DiscoveredPeripherals.Add(peripheral);
        }
        
        await ConnectAsync(peripheral, cancellationToken);

        return peripheral;
    }

    public IObservable<Peripheral> Scan(string? name = null, CancellationToken cancellationToken = default)
    {
        // The body runs on each subscription, not when Scan is called, so the busy check and the
        // IsScanning flag apply per subscriber.
        return Observable.Create<Peripheral>(async ob =>
        {
            if (IsScanning)
                throw new InvalidOperationException("There is already an existing scan");

            IsScanning = true;
            try
            {
                var peripheralIds = new List<string>(TestPeripheralIds);
                // A name that is not a test id is ignored and the full list is scanned.
                if (name is not null && TestPeripheralIds.Contains(name))
                {
                    peripheralIds.Clear();
                    peripheralIds.Add(name);
                }
                
                foreach (var peripheralId in peripheralIds)
                {
                    // StopScan is honoured only between peripherals, so a scan stops at most one
                    // 500 ms delay late.
                    if (!IsScanning)
                        break;

                    var peripheral = new Peripheral(peripheralId)
                    {
                        Adapter = this
                    };
                    
                    InitVariables(peripheral);

                    base.DiscoveredPeripherals.Add(peripheral);
                    ob.OnNext(peripheral);
                    await Task.Delay(500);
                }
            }
            finally
            {
                // Always clears the flag and completes the sequence, even when the loop stops
                // early or throws.
                IsScanning = false;
                ob.OnCompleted();
            }
            // The returned disposer does nothing, so unsubscribing does not stop the loop; only
            // StopScan does.
            return () => { };
        });
    }

    public void StopScan()
    {
        IsScanning = false;
    }

    public Task DisconnectAsync(Peripheral peripheral)
    {
        // ImmutableArray.Remove drops the first equal element, or leaves the array unchanged if
        // the peripheral is not listed.
        ImmutableInterlocked.Update(ref ConnectedPeripherals, (set, item) => set.Remove(item), peripheral);
        // Also stops timer readings for this peripheral.
        notifiers.TryRemove(peripheral.Id, out _);
        InvokePeripheralConnectionStatusChanged(peripheral);

        return Task.CompletedTask;
    }

    public async Task DisconnectAllAsync()
    {
        // The field is read once, so Select enumerates that snapshot while each DisconnectAsync
        // swaps in a new array.
        await Task.WhenAll(ConnectedPeripherals.Select(DisconnectAsync)).ConfigureAwait(false);
    }

    public IObservable<BulkUploadEventArgs> UploadBulk(Peripheral peripheral, string bulkFile, ushort flags, int bufferPostDelay, int bulksPerBuffer, byte bulkBodySize, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException("Bulk upload is not supported by the dummy adapter");
    }
    
    public override async Task SendBufferAsync(Peripheral peripheral, byte[] buffer, int packetPostDelay = SEND_BUFFER_POST_DELAY_MS, CancellationToken cancellationToken = default)
    {
        // Reads four bytes starting at offset 1 in machine byte order; a buffer shorter than five
        // bytes makes BitConverter throw.
        var rid = BitConverter.ToUInt32(buffer, 1);
        var variable = dummyVariableHandler.GetVariable(peripheral, rid);
        await ProcessVariableAsync(peripheral, variable);
    }

    public Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken)
    {
        long firmwareRevisionVarId = BionicConstants.Instance.GetConstant("VAR.BASE_DIS_FIRMWARE_REVISION").LongValue();
        var hardwareRevisionVarId = BionicConstants.Instance.Common.VAR.BASE_DIS_FIRMWARE_REVISION;
        var softwareRevisionVarId = BionicConstants.Instance.Common.VAR.BASE_DIS_SOFTWARE_REVISION;
        
        // Each revision falls back to a fixed string when the handler has no last value for that
        // variable id.
        var value = new PeripheralInfo
        {
            FirmwareRevision = dummyVariableHandler.GetLastValue(peripheral, firmwareRevisionVarId)?.StringValue ?? "fw 0.1.2",
            HardwareRevision = dummyVariableHandler.GetLastValue(peripheral, hardwareRevisionVarId)?.StringValue ?? "hw 1.2.3",
            SoftwareRevision = dummyVariableHandler.GetLastValue(peripheral, softwareRevisionVarId)?.StringValue ?? "sw 2.3.4",
            
            ManufacturerName = "Dalreren Inc",
            ModelNumber = peripheral.Type,
            SerialNumber = peripheral.Id,
        };
        
        return Task.FromResult(value);
    }
}
