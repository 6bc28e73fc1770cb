/*
 * Simulates a peripheral adapter in memory, with no hardware behind it. Scans emit a fixed list of
 * test IDs after delays. Connecting seeds each peripheral's variables in a VirtualAdapterHandler,
 * which the constructor creates and starts, and then records the peripheral in an immutable array
 * that is swapped atomically. Reports and actions are produced on Rx timers and delivered through
 * the caller's event handler on the task pool, so those methods return already-completed tasks.
 * Notification requests are tracked per peripheral ID, and IsScanning stops a second scan from
 * starting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;

namespace Dalreren.Sysanex.Common.Adapters;

public class VirtualAdapter : BaseAdapter<VirtualAdapter>, IPeripheralAdapter
{
    /// <summary>
    /// IDs that both scan methods emit, in this order; a scan name only narrows the list when it
    /// equals one of these. InitVariables needs each ID's device name to be a key of Firmwares.
    /// </summary>
    public static readonly string[] TestPeripheralIds =
    [
        "209999", "399999", "519999", "549999", "749999", "349999", "369999", "379999"
    ];

    /// <summary>
    /// Stores the per-peripheral variables: InitVariables seeds them, SetVariableAsync writes them,
    /// and SendBufferAsync and ReadPeripheralInformationAsync read them.
    /// </summary>
    private readonly VirtualAdapterHandler virtualVariableHandler;
    public ILineMonitor LineMonitor { get; set; }
    /// <summary>
    /// No access check exists here, so the adapter always reports itself ready.
    /// </summary>
    public bool IsReady => true;

    /// <summary>
    /// Set when a scan starts; cleared by StopScan, by scan completion and by unsubscribing from
    /// Scan. Both scan loops check it before emitting the next peripheral.
    /// </summary>
    public bool IsScanning { get; private set; } = false;

    /// <summary>
    /// Read-only view of the peripheral-ID to variable-ID map that GetVariableAsync maintains.
    /// </summary>
    public IReadOnlyDictionary<string, ImmutableArray<long>> Notifiers => notifiers;

    /// <summary>
    /// Firmware strings keyed by device name; the indexer in InitVariables throws
    /// KeyNotFoundException for any name not listed here.
    /// </summary>
    private Dictionary<string, string> Firmwares { get; } = new()
    {
        { "PROPRIO_FOOT", "PFM1.00.999" },
        { "RHEO_KNEE", "RKK4MMT0000999" },
        { "POWER_KNEE", "PKK3MMV0303149" }
    };

    /// <summary>
    /// Never mutated in place: ImmutableInterlocked.Update swaps in a new array, so readers always
    /// enumerate a consistent snapshot. It holds at most one entry per ID, compared
    /// case-insensitively.
    /// </summary>
    private ImmutableArray<Peripheral> ConnectedPeripherals = ImmutableArray<Peripheral>.Empty;

    public Subject<(Peripheral, Variable)> NotifyPeripheralVariableSubject { get; } =
        new Subject<(Peripheral, Variable)>();

    public Subject<Peripheral> NotifyPeripheralStatusChanged { get; } = new Subject<Peripheral>();

    /// <summary>
    /// Peripheral ID mapped to the variable IDs whose notifications were enabled through
    /// GetVariableAsync flags.
    /// </summary>
    private ConcurrentDictionary<string, ImmutableArray<long>> notifiers = new();


    public VirtualAdapter(ILoggingBroker<VirtualAdapter> logger) : base(logger)
    {
        // The handler receives this adapter and a 60 ms TimeSpan, and it must be started before
        // any peripheral is seeded.
        virtualVariableHandler = new VirtualAdapterHandler(this, TimeSpan.FromMilliseconds(60));
        virtualVariableHandler.Start();
    }

    public override void InvokeVariableProcessed(Peripheral peripheral, Variable variable)
    {
        NotifyPeripheralVariableSubject?.OnNext((peripheral, variable));
    }

    private void InvokePeripheralConnectionStatusChanged(Peripheral peripheral)
    {
        NotifyPeripheralStatusChanged.OnNext(peripheral);
    }

     
    public List<Peripheral> GetConnectedPeripherals()
    {
        // Returns a copy, so callers can modify the list without touching the shared array.
        return ConnectedPeripherals.ToList();
    }

    protected virtual void InitVariables(Peripheral peripheral)
    {
        var deviceInfo = BionicConstants.Instance.GetDeviceInfo(peripheral.Id);
        // The device info comes from the peripheral ID, and its Name selects the firmware string;
        // an unknown name throws here before any variable is added.
        string firmware = Firmwares[deviceInfo.Name];

        // Constant-valued variables with no generator; the firmware string later feeds
        // ReadPeripheralInformationAsync.
        virtualVariableHandler.AddVariable<long>(peripheral, "BASE_BIONIC_CONST_VERSION", BionicConstants.Instance.Version);
        virtualVariableHandler.AddVariable(peripheral, "BASE_DIS_FIRMWARE_REVISION", firmware);

        // The second number is the starting value, for example 1000 for ground reaction force and
        // 50 for battery level; each generator then produces later values.
        AddVariableWithGenerator(peripheral, "LEG_GROUND_REACTION_FORCE", 1000, ValueGenerators.GroundReactionForce());
        AddVariableWithGenerator(peripheral, "LEG_STEP_COUNT", 1000, ValueGenerators.StepCount());
        AddVariableWithGenerator(peripheral, "BASE_BATTERY_LEVEL", 50, ValueGenerators.BatteryLevel());
        AddVariableWithGenerator(peripheral, "KNEE_JOINT_ANGLE", 0, ValueGenerators.KneeJointAngle());
        AddVariableWithGenerator(peripheral, "BASE_ACTIVITY", 0, ValueGenerators.BaseActivity());
        AddVariableWithGenerator(peripheral, "LEG_FORCE_ANTERIOR", 0, ValueGenerators.LegForceAnterior());
        AddVariableWithGenerator(peripheral, "LEG_FORCE_POSTERIOR", 0, ValueGenerators.LegForcePosterior());
        AddVariableWithGenerator(peripheral, "LEG_STEP_COUNT_TODAY", 0, ValueGenerators.StepCountToday());
        AddVariableWithGenerator(peripheral, "LEG_DISTANCE", 0, ValueGenerators.LegDistance());
        AddVariableWithGenerator(peripheral, "LEG_SPEED", 0, ValueGenerators.LegSpeed());
    }

    private void AddVariableWithGenerator(Peripheral peripheral, string svid, double initialValue,
        VirtualValueGenerator generator)
    {
        // Each time the handler invokes this callback, the generator computes a new value from the
        // variable's current state, writes it into that same Variable and returns it.
        virtualVariableHandler.AddVariable<double>(peripheral, svid, initialValue, true, variable =>
        {
            double value = generator.GenerateValue(variable);
            variable.Set(value);
            return variable;
        });
    }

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
        // The report arrives through handler about 500 ms later on the task pool. The returned
        // task is already complete, and every failure, including thrown exceptions, reaches
        // handler as ReportEventArgs.Exception.
        Observable
            .Timer(TimeSpan.FromMilliseconds(500))
            .ObserveOn(TaskPoolScheduler.Default)
            .Subscribe(_ =>
            {
                try
                {
                    var reportRequest = Report.ReportFromId(rid);
                    logger.LogDebug($"GetReport {reportRequest?.DeviceReportId}");

                    // A prebuilt virtual report is tried first. Otherwise canned bulk bytes are
                    // parsed with Report.ReportFromBulk, and only if that also yields null is the
                    // ID reported as unsupported.
                    var report = VirtualReportHelper.CreateReport(reportRequest, 10);
                    if (report == null)
                    {
                        byte[] bulk = VirtualReportHelper.GetBulkForReport(reportRequest);
                        report = Report.ReportFromBulk(reportRequest!.ReportId, bulk, reportRequest.Peripheral);
                        if (report is null)
                        {
                            var exception = new Exception("Unsupported report:" + rid);
                            handler(this, new() { Exception = exception });
                            return;
                        }
                    }

                    // The report gets the request's peripheral ID, not the peripheral argument
                    // passed to GetReportAsync.
                    report.PeripheralId = reportRequest!.PeripheralId;
                    handler(this, new() { Report = report });
                }
                catch (Exception ex)
                {
                    handler(this, new() { Exception = ex });
                }
            });

        return Task.CompletedTask;
    }

    public override Task GetVariableAsync(Peripheral peripheral, long variableId, byte flags,
        EventHandler<GetVariableEventArgs> resp)
    {
        // Enable is checked first, so it wins if both flags are set. The resp callback is never
        // invoked. Enabling 5 and then 7 on "209999" stores [5, 7]; enabling 5 again appends a
        // duplicate, giving [5, 7, 5].
        if ((flags & (BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION)) > 0)
        {
            notifiers.AddOrUpdate(peripheral.Id,
                [variableId],
                (key, oldValue) =>
                {
                    // oldValue is the lambda's own copy, so Update just replaces it with the
                    // appended array, and that array becomes the dictionary's new value.
                    ImmutableInterlocked.Update(ref oldValue, (set, value) => set.Add(value), variableId);
                    return oldValue;
                });
        }
        else if ((flags & (BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION)) > 0)
        {
            // Disabling drops the whole entry for the peripheral, not just this variable ID.
            notifiers.TryRemove(peripheral.Id, out var _);
        }

        return Task.CompletedTask;
    }

    public override bool IsConnected(Peripheral peripheral)
    {
        return PeripheralIsConnected(peripheral.Id);
    }

    private bool PeripheralIsConnected(string peripheralId)
    {
        // IDs compare case-insensitively, so "ab12" matches a connected "AB12".
        return ConnectedPeripherals.Any(p => p.Id.Equals(peripheralId, StringComparison.OrdinalIgnoreCase));
    }

    
    public override async Task<bool> SetVariableAsync(Peripheral peripheral, Variable variable, bool confirm = false)
    {
       
        // The virtual store is updated before the base implementation runs.
        virtualVariableHandler.SetVariable(peripheral, variable);
        return await base.SetVariableAsync(peripheral, variable, confirm);
    }

    public override Task StartActionAsync(Peripheral peripheral, Models.Actions.Action action,
        EventHandler<ActionEventArgs> resp)
    {
        logger.LogDebug("StartAction " + action.Name);
        if (action.Parameters?.Length > 0)
        {
            for (int i = 0; i < action.Parameters.Length; i++)
            {
                var param = action.Parameters[i];
                logger.LogDebug($"  param {i} {param.GetType().Name}:{param}");
            }
        }

        // The first callback fires synchronously with Running status and a Connected connection
        // status, before any progress ticks.
        action.Status = ActionStatus.Running;
        resp.Invoke(this,
            new()
            {
                ConnectionStatus = ConnectionStatus.Connected,
                Action = action,
                Peripheral = peripheral
            }
        );

        // Ten ticks 100 ms apart: i runs 0 to 9, so Progress goes 0, 10, …, 90. Completion then
        // sets Completed after roughly one second. The same action object is mutated and passed on
        // every callback.
        Observable.Interval(TimeSpan.FromMilliseconds(100)).Take(10)
            .ObserveOn(TaskPoolScheduler.Default)
            .Subscribe(
                i =>
                {
                    action.Progress = (ushort)(10 * i);
                    resp.Invoke(this, new()
                    {
                        Action = action,
                        Peripheral = peripheral
                    });
                },
                () =>
                {
                    action.Status = ActionStatus.Completed;
                    resp.Invoke(this, new()
                    {
                        Action = action,
                        Peripheral = peripheral
                    });
                }
            );

        return Task.CompletedTask;
    }

    private Peripheral? GetConnectedPeripheral(string peripheralId)
    {
        return ConnectedPeripherals.FirstOrDefault(p => p.Id.Equals(peripheralId, StringComparison.OrdinalIgnoreCase));
    }

    public Task ConnectAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
    {
        // Reconnecting an ID reruns InitVariables and replaces the earlier entry, whatever its
        // letter case. The status event fires after the array is updated.
        peripheral.Adapter = this;
        InitVariables(peripheral);

        ImmutableInterlocked.Update(ref ConnectedPeripherals, (set, item) =>
        {
            return set.RemoveAll(p => p.Id.Equals(item.Id, StringComparison.OrdinalIgnoreCase)).Add(item);
        }, peripheral);

        InvokePeripheralConnectionStatusChanged(peripheral);

        return Task.CompletedTask;
    }

    public Task<int> ReadBatteryForPeripheralByIdAsync(string peripheralId,
        CancellationToken cancellationToken = default)
    {
        if (PeripheralIsConnected(peripheralId))
        {
            // Random.Next has an exclusive upper bound, so a connected peripheral reads 1–99; an
            // unconnected one reads 0.
            return Task.FromResult(Random.Shared.Next(1, 100));
        }

        return Task.FromResult(0);
    }

    public async Task<Peripheral> ConnectAsync(string connectionString,
        CancellationToken cancellationToken = default)
    {
        // An already-connected peripheral is returned as is, without seeding its variables again.
        var existingPeripheral = GetConnectedPeripheral(connectionString);
        if (existingPeripheral != null)
        {
            return existingPeripheral;
        }

        // Unknown IDs become new peripherals and are recorded as discovered before connecting.
        var peripheral = GetKnownPeripheral(connectionString);
        if (peripheral is null)
        {
            peripheral = new Peripheral(connectionString);
            DiscoveredPeripherals.Add(peripheral);
        }

        await ConnectAsync(peripheral, cancellationToken);
        return peripheral;
    }

    
    
    /// <summary>
    /// Async variant: the IsScanning throw happens before the try block, so the observer gets an
    /// error and no completion. Peripherals are emitted 500 ms apart. The cancellation token is not
    /// consulted, and the returned action does nothing, so only StopScan or the end of the list
    /// ends the loop.
    /// </summary>
    public IObservable<Peripheral> Scan1(string name = null, CancellationToken cancellationToken = default)
    {
        return Observable.Create<Peripheral>(async ob =>
        {
            if (IsScanning)
            {
                throw new InvalidOperationException("There is already an existing scan");
            }

            IsScanning = true;
            try
            {
                List<string> pids = new(TestPeripheralIds);
                // A name not in the test list is ignored, and all test IDs are scanned.
                if (name != null && TestPeripheralIds.Contains(name))
                {
                    pids.Clear();
                    pids.Add(name);
                }

                foreach (var id in pids)
                {
                    if (!IsScanning) break;
                    var p = new Peripheral(id)
                    {
                        Adapter = this
                    };
                    InitVariables(p);
                    DiscoveredPeripherals.Add(p);

                    ob.OnNext(p); // emit into observable sequence
                    await Task.Delay(500);
                }
            }
            finally
            {
                IsScanning = false;
                ob.OnCompleted();
            }

            return () => { };
        });
    }

    
    
    /// <summary>
    /// A second subscription while a scan runs gets OnError at once, and the running scan
    /// continues. Each ID is emitted after a random 50–699 ms delay, and Generate rechecks
    /// IsScanning and the token before each step.
    /// </summary>
    public IObservable<Peripheral> Scan(string name = null, CancellationToken cancellationToken = default)
    {
        return Observable.Create<Peripheral>(ob =>
        {
            if (IsScanning)
            {
                ob.OnError(new InvalidOperationException("There is already an existing scan"));
                return () => { };
            }

            IsScanning = true;
            List<string> peripheralIds = new(TestPeripheralIds);
            if (name != null && TestPeripheralIds.Contains(name))
            {
                peripheralIds.Clear();
                peripheralIds.Add(name);
            }

            var subscription = Observable.Generate(
                    0, // initial state
                    index => index < peripheralIds.Count && IsScanning && !cancellationToken.IsCancellationRequested,
                    index => index + 1,
                    index => peripheralIds[index],
                    _ => TimeSpan.FromMilliseconds(Random.Shared.Next(50, 700)))
                .ObserveOn(TaskPoolScheduler.Default)
                .Subscribe(
                    onNext: id =>
                    {
                        // Rechecked because StopScan or cancellation can land between Generate
                        // producing an ID and this handler running on the task pool.
                        if (!IsScanning || cancellationToken.IsCancellationRequested) return;
                        var p = new Peripheral(id) { Adapter = this };
                        InitVariables(p);
                        DiscoveredPeripherals.Add(p);
                        ob.OnNext(p);
                    },
                    onError: ob.OnError,
                    onCompleted: () =>
                    {
                        // IsScanning is reset before completion is signalled, so a subscriber
                        // reacting to OnCompleted can start a new scan.
                        IsScanning = false;
                        ob.OnCompleted();
                    }
                );

            // Return disposable to clean up on unsubscribe
            return () =>
            {
                IsScanning = false;
                subscription.Dispose();
            };
        });
    }

    /// <summary>
    /// Sets only the flag; both scan methods notice it before their next emission.
    /// </summary>
    public void StopScan()
    {
        IsScanning = false;
    }

    public Task DisconnectAsync(Peripheral peripheral)
    {
        // Removal is keyed by ID, case-insensitively. The notifier entry is cleared, and the
        // status event fires even if the peripheral was not connected.
        ImmutableInterlocked.Update(ref ConnectedPeripherals, (set, item) =>
        {
            return set.RemoveAll(p => p.Id.Equals(item.Id, StringComparison.OrdinalIgnoreCase));
        }, peripheral);

        notifiers.TryRemove(peripheral.Id, out _);
        InvokePeripheralConnectionStatusChanged(peripheral);

        return Task.CompletedTask;
    }

    public async Task DisconnectAllAsync()
    {
        // The field is read once, so Select enumerates that snapshot while each DisconnectAsync
        // swaps in new arrays.
        await Task.WhenAll(ConnectedPeripherals.Select(DisconnectAsync)).ConfigureAwait(false);
    }

    public IObservable<BulkUploadEventArgs> UploadBulk(
        Peripheral peripheral, string bulkFile,
        ushort flags,
        int bufferPostDelay,
        int bulksPerBuffer,
        byte bulkBodySize,
        CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }

    public override Task SendBufferAsync(Peripheral peripheral, byte[] buffer, int packetPostDelay = SEND_BUFFER_POST_DELAY_MS,
        CancellationToken cancellationToken = default)
    {
        // The variable ID is read from bytes 1–4 in machine byte order, so the buffer needs at
        // least five bytes. The stored variable is then handed to ProcessVariableAsync, and this
        // method returns a completed task.
        uint variableId = BitConverter.ToUInt32(buffer, 1);
        var variable = virtualVariableHandler.GetVariable(peripheral, variableId);
        ProcessVariableAsync(peripheral, variable);
        return Task.CompletedTask;
    }

    public Task<PeripheralInfo> ReadPeripheralInformationAsync(
        Peripheral peripheral,
        CancellationToken cancellationToken)
    {
        long vidFirmware = BionicConstants.Instance.GetConstant("VAR.BASE_DIS_FIRMWARE_REVISION").LongValue();
        long vidHardware = BionicConstants.Instance.Common.VAR.BASE_DIS_FIRMWARE_REVISION;
        long vidSoftware = BionicConstants.Instance.Common.VAR.BASE_DIS_SOFTWARE_REVISION;

        // Each revision uses the handler's last string value for its variable ID, or a fixed
        // placeholder when nothing is stored. The serial number is the peripheral ID.
        var result = new PeripheralInfo
        {
            FirmwareRevision =
                virtualVariableHandler.GetLastValue(peripheral, vidFirmware)?.StringValue ?? "fw 0.1.2",
            HardwareRevision = virtualVariableHandler.GetLastValue(peripheral, vidHardware)?.StringValue ?? "hw 1.2.3",
            SoftwareRevision =
                virtualVariableHandler.GetLastValue(peripheral, vidSoftware)?.StringValue ?? "sw 2.3.4",
            ManufacturerName = "Dalreren Inc",
            ModelNumber = peripheral.Type,
            SerialNumber = peripheral.Id,
        };

        return Task.FromResult(result);
    }
}
