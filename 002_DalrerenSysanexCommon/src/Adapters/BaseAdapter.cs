/*
 * Turns a byte-oriented command protocol with peripherals into callbacks, observables and database
 * records. Each outgoing request (action, report, reboot, device packet, variable get or set, bulk
 * upload) first stores a handler in a dictionary keyed by peripheral id. It then sends a buffer
 * through the abstract SendBufferAsync. Replies come in through ProcessIncomingBufferAsync, which
 * walks the buffer, picks a parser by command byte and lets that parser invoke the stored handler.
 * Incoming bulk data builds up in the shared bulk object between header and footer, while outgoing
 * upload settings live in private fields that UploadBulkAsync sets and the firmware-reply parser
 * later reads. Events and variables are saved through contexts from Manager.Instance, retrying
 * once after inserting a missing peripheral row.
 */
namespace Dalreren.Sysanex.Common.Adapters;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Brokers.Loggings;
using Constants;
using Exceptions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Models;
using Models.Actions;
using Models.Peripherals;
using Models.Reports;
using Services.IOServices;
using Utils;
using Action = Models.Actions.Action;

// The base adapter converts from a burden some 18 byte read based protocol to asynchronous callbacks.
// The base adapter uses task completion sources to set awaited tasks.  Furthermore, the base adapter
// maintains event handler lists to address additional calls/events that occur asynchronously.
public abstract class BaseAdapter<T>
{
    /// <summary>
    /// Default delay in milliseconds handed to SendBufferAsync and SendBulkBufferAsync when callers
    /// give none; how the delay is applied is left to the concrete adapter.
    /// </summary>
    protected const int SEND_BUFFER_POST_DELAY_MS = 5;

    /// <summary>
    /// Reassembly buffer for incoming bulk transfers: the header resets it through SetWithBuffer,
    /// bodies append to it, and the footer checks its CRC and size. There is a single instance per
    /// adapter, so only one incoming bulk can be assembled at a time.
    /// </summary>
    protected ThreadSafeBulk bulk;

    protected ILoggingBroker<T> logger;

    /// <summary>
    /// Per-peripheral reply handlers keyed by peripheral id. Request methods assign with the
    /// indexer, so a new request replaces the previous handler for that peripheral and only the
    /// latest one receives replies.
    /// </summary>
    protected Dictionary<string, EventHandler<ActionEventArgs>> actionEventHandlers;
    protected Dictionary<string, EventHandler<ReportEventArgs>> reportEventHandlers;
    protected Dictionary<string, EventHandler<BulkUploadEventArgs>> bulkUploadEventHandlers;
    protected Dictionary<string, EventHandler<DevicePacketEventArgs>> devicePacketEventHandlers;
    protected Dictionary<string, EventHandler<RebootEventArgs>> rebootEventHandlers;
    /// <summary>
    /// Set by RebootAsync from the peripheral's id and firmware revision just before the reboot
    /// command goes out, then copied into the reboot event arguments so the caller can compare
    /// before and after values.
    /// </summary>
    protected string? rebootSerialBefore;
    protected string? rebootFirmwareRevisionBefore;

    /// <summary>
    /// Upload state shared by UploadBulkAsync, ProcessFirmwareBuffer and SendBulkAsync. These are
    /// adapter-wide fields, not per peripheral, so a second upload started on the same adapter
    /// overwrites the first upload's file, sizes and delay.
    /// </summary>
    private string? bulkFileShort;
    private string? bulkFile;
    private byte[]? bulkContents;
    private int bulkBufferPostDelay;
    /// <summary>
    /// Gates the "ready" (status 0) and "CRC verified" (status 2) firmware replies, so those
    /// replies only act while an upload started here is in progress.
    /// </summary>
    private bool bulkIsUploading;
    private int bulksPerBuffer;
    /// <summary>
    /// Payload bytes per outgoing body packet. Each packet on the wire is this size plus two bytes
    /// (command and transmit id). It stays 18 until UploadBulkAsync replaces it with the caller's
    /// value.
    /// </summary>
    private byte bulkBodySize;

    /// <summary>
    /// Transport contract for subclasses. ProcessVariableBufferAsync and the request methods depend
    /// on these three members, while framing and I/O are left to the concrete adapter.
    /// </summary>
    public abstract bool IsConnected(Peripheral peripheral);

    public abstract Task SendBufferAsync(Peripheral peripheral, byte[] buffer,
        int packetPostDelay = SEND_BUFFER_POST_DELAY_MS, CancellationToken cancellationToken = default);

    /// <summary>
    /// Hook called by ProcessVariableAsync after VariableHandler has handled a parsed variable and
    /// before the variable is persisted.
    /// </summary>
    public abstract void InvokeVariableProcessed(Peripheral peripheral, Variable variable);

    /// <summary>
    /// Starts with empty handler dictionaries and an empty discovered-peripheral collection.
    /// Lookups such as reportEventHandlers[peripheral.Id] therefore rely on a request method having
    /// registered that id first.
    /// </summary>
    protected BaseAdapter(ILoggingBroker<T> logger)
    {
        bulk = new ThreadSafeBulk();
        this.logger = logger;
        actionEventHandlers = new Dictionary<string, EventHandler<ActionEventArgs>>();
        reportEventHandlers = new Dictionary<string, EventHandler<ReportEventArgs>>();
        bulkUploadEventHandlers = new Dictionary<string, EventHandler<BulkUploadEventArgs>>();
        devicePacketEventHandlers = new Dictionary<string, EventHandler<DevicePacketEventArgs>>();
        rebootEventHandlers = new Dictionary<string, EventHandler<RebootEventArgs>>();
        DiscoveredPeripherals = new ObservableCollection<Peripheral>();
        VariableHandler = new VariableHandler();
        bulkBodySize = 18;
    }

    public ObservableCollection<Peripheral> DiscoveredPeripherals { get; }
    public EventHandler<AdapterEventArgs> ErrorHandler { get; set; }
    public VariableHandler VariableHandler { get; }

    /**
     * IsRheo3 (fw < 3.34.0 b5) needs pretty hairy and complex conversions on variables.  We need to know
     */
    public bool IsRheo3(Peripheral peripheral)
    {
        // True only when the device name matches and the firmware does not support the base-info
        // variables. A null peripheral or DeviceInfo short-circuits to null, and the == true
        // comparison turns that into false.
        return peripheral?.DeviceInfo?.Name.Equals("RHEO_KNEE") == true &&
               peripheral?.DeviceInfo.SupportsVarBaseDisFirmwareRevision == false;
    }

    public bool IsProprioFoot(Peripheral peripheral)
    {
        return peripheral?.DeviceInfo?.Name.Equals("PROPRIO_FOOT") == true;
    }

    public bool IsB3CPeripheral(Peripheral peripheral)
    {
        // Anything matching neither name check counts as this kind, including a null peripheral. A
        // device with the first name but newer firmware also falls here, because IsRheo3 is then
        // false.
        return !IsRheo3(peripheral) && !IsProprioFoot(peripheral);
    }

    /**
     * Some adapters need to know bulks, not just bytes
     * Make it virtual, so adapters can override
     */
    public virtual async Task SendBulkBufferAsync(Peripheral peripheral, byte[] buffer,
        int packetPostDelay = SEND_BUFFER_POST_DELAY_MS)
    {
        // The default sends the bulk bytes as one plain buffer; because the method is virtual, an
        // adapter that needs packet boundaries can override it.
        await SendBufferAsync(peripheral, buffer, packetPostDelay);
    }

    // Find peripheral from our list of discovered periherals
    public Peripheral? GetKnownPeripheral(string peripheralId)
    {
        // A null id returns null without scanning. Otherwise the result is the first discovered
        // peripheral with an equal Id, or null if there is none.
        if (peripheralId == null)
            return null;

        return DiscoveredPeripherals.FirstOrDefault(p => p.Id == peripheralId);
    }

    /// <summary>
    /// Stamps a UTC creation time and the owner's id, then lets VariableHandler complete pending
    /// requests and callbacks. Next come the subclass hook and persistence, and finally the update
    /// of the peripheral's own state. Notifying variables are not written to the database here, so
    /// a stream of notifications adds no rows.
    /// </summary>
    public async Task ProcessVariableAsync(Peripheral peripheral, Variable variable)
    {
        variable.Created = DateTime.UtcNow;
        variable.PeripheralId = peripheral.Id;
        VariableHandler.Process(peripheral, variable);
        InvokeVariableProcessed(peripheral, variable);
        if (!variable.IsNotifying)
            await LogVariableAsync(peripheral, variable).ConfigureAwait(false);
        peripheral.ProcessVariable(variable);
    }

    // Log Event in background task
    protected void LogEvent(
        Peripheral? peripheral,
        ClientEventType eventTypeId,
        string what,
        string? errCode = null,
        string? userId = null)
    {
        // If we use a background task, then we don't need to pester the program with await all over the place
        _ = Task.Run(() =>
        {
            using var ctx = Manager.Instance.GetContext();
            // With no context available the event is dropped without logging.
            if (ctx == null) return;

            // A userId argument takes priority over the current user, and ClientId comes from the
            // current client, so either may be null.
            var evt = new Event
            {
                Id = Guid.NewGuid().ToString(),
                PeripheralId = peripheral?.Id,
                ErrCode = errCode,
                EventTypeId = (int)eventTypeId,
                ClientId = Manager.Instance.CurrentClient?.Id,
                UserId = userId ?? Manager.Instance?.CurrentUser?.Id,
                What = what,
                Created = DateTime.UtcNow
            };
            ctx.Events.Add(evt);
            try
            {
                // If the first save fails, the catch adds the peripheral row if it is absent and
                // saves again. The event is still tracked by the context, so the second
                // SaveChanges writes it together with the new peripheral.
                ctx.SaveChanges();
            }
            catch
            {
                try
                {
                    EnsurePeripheralIsInDatabase(ctx, peripheral?.Id);
                    ctx.SaveChanges();
                }
                catch (Exception e)
                {
                    // A second failure is logged and rethrown wrapped in DbException inside the
                    // background task.
                    logger.LogError(e, "Unable to save event.");
                    throw new DbException("Unable to save event", e);
                }
            }
        });
    }


    // Log peripheral's variable in DB
    protected async Task LogVariableAsync(Peripheral? peripheral, Variable variable)
    {
        // An existing Id is kept; only a missing one gets a new GUID, which is why callers set Id
        // to null to force a fresh row.
        variable.Id ??= Guid.NewGuid().ToString();

        if (variable.PeripheralId == null)
        {
            // Falls back to the peripheral's id only when it is non-null, does not start with
            // "39x" and is longer than 5 characters. For example, "ABCDEF" is accepted, while
            // "39xABCDEF" or "ABCDE" makes the method return without saving.
            if (peripheral is { Id: not null } && !peripheral.Id.StartsWith("39x") && peripheral.Id.Length > 5)
                variable.PeripheralId = peripheral.Id;
            else
                return;
        }


        // A PeripheralId that was already set on the variable is checked here too: ids of 0 to 5
        // characters are not stored.
        if (variable.PeripheralId?.Length < 6)
        {
            var name = variable?.VariableType?.Name ?? "Unknown variable";
            logger.LogTrace("Got short or empty peripheral id, will not log. " + name);
            return;
        }

        // Only an empty ClientId is filled in, so a value already on the variable is kept.
        if (string.IsNullOrEmpty(variable.ClientId))
            variable.ClientId = Manager.Instance.CurrentClient?.Id;

        // A fresh context for each call, disposed asynchronously when the method returns,
        // including on the early return below.
        await using var ctx = Manager.Instance.GetContext();
        if (ctx == null)
            return;
        try
        {
            // Same recovery as LogEvent: on failure, make sure the peripheral row exists, then
            // save again. A second failure is logged and thrown as DbException to the awaiting
            // caller.
            await ctx.Variables.AddAsync(variable);
            await ctx.SaveChangesAsync();
        }
        catch
        {
            try
            {
                EnsurePeripheralIsInDatabase(ctx, variable.PeripheralId);
                await ctx.SaveChangesAsync();
            }
            catch (Exception exc)
            {
                logger.LogError(exc, "Unable to save variable");
                throw new DbException("Unable to save variable", exc);
            }
        }
    }

    /// <summary>
    /// Static, so it is shared by all adapter instances. It serialises only the existence query and
    /// the Add; the SaveChanges that actually writes the row runs in the caller after the lock is
    /// released.
    /// </summary>
    private static readonly Lock ensurePeripheralLock = new();

    // Ensures that the peripheral, with id exists
    private static void EnsurePeripheralIsInDatabase(BionicDbContext ctx, string? id)
    {
        // EnterScope returns a scope whose disposal at the end of the using block releases the
        // lock, also on the early returns.
        using (ensurePeripheralLock.EnterScope())
        {
            if (ctx == null || string.IsNullOrEmpty(id))
                return;

            // The query goes to the database. If the row already exists nothing is added, and the
            // caller's second save runs with the same pending changes.
            if (ctx.Peripherals.Any(p => p.Id == id))
                return;

            // The new peripheral is tracked as Added in the caller's context and is written by the
            // caller's following SaveChanges.
            ctx.Peripherals.Add(new Peripheral(id));
        }
    }


    // Peripherals can send more than one command per buffer.  Since each command is 18 bytes (not including any
    // Coms specific parameters), it means some of the buffers from and two the peripheral will hold more than one
    // command.  This funciton interprets processes the buffers. Bulk messages always occupy 20 bytes.  The usual
    // pattern is header, body, body, ...,  body, footer
    // Header has an extra byte for newer peripherals.
    public async Task ProcessIncomingBufferAsync(Peripheral? peripheral, byte[] buffer)
    {
        // Cursor into the buffer. Each parser returns the index after what it consumed, or -1 when
        // too few bytes remain, and the loop resynchronises at the next command byte before every
        // dispatch.
        var idx = 0;

        try
        {
            while (idx < buffer.Length)
            {
                // try to find command if we have lost sync
                idx = ScanUntilNextCmd(buffer, idx);
                // Only unrecognised bytes remained, so the buffer is done.
                if (idx >= buffer.Length) return;

                // ScanUntilNextCmd stops only on the same set of values tested here, 0xB7
                // included, so the final ArgumentException branch depends on both lists staying in
                // sync. When adding a command, extend both.
                var cmd = buffer[idx];
                int nextId;
                if (cmd == BionicConstants.Instance.Common.CMD.GET_VARIABLE ||
                    cmd == BionicConstants.Instance.Common.CMD.SET_VARIABLE)
                    nextId = await ProcessVariableBufferAsync(peripheral, buffer, idx).ConfigureAwait(false);
                else if (cmd == BionicConstants.Instance.Common.CMD.ACTION_FAMILY)
                    nextId = ProcessActionBuffer(peripheral, buffer, idx);
                else if (cmd == BionicConstants.Instance.Common.CMD.DEVICE_REPORT)
                    nextId = ProcessReportBuffer(peripheral, buffer, idx);
                else if (cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_HEADER ||
                         cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_BODY ||
                         cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_FOOTER)
                    nextId = ProcessBulkBuffer(peripheral, buffer, idx);
                else if (cmd == BionicConstants.Instance.Common.CMD.UPLOAD_FIRMWARE)
                    nextId = await ProcessFirmwareBuffer(peripheral, buffer, idx);
                else if (cmd == BionicConstants.Instance.Common.CMD.DEVICE_PACKET)
                    nextId = ProcessDevicePacket(peripheral, buffer, idx);
                else if (cmd == 0xB7)
                    nextId = await ProcessRebootBufferAsync(peripheral, buffer, idx);
                else
                    throw new ArgumentException("Invalid buffer");

                // A truncated command ends processing of this buffer. The leftover bytes are not
                // kept, so they are not joined with the next incoming buffer.
                if (nextId < 0)
                {
                    logger.LogDebug($"nextId < 0, buffer.length:{buffer.Length}, idx:{idx}");
                    return;
                }

                // A zero result leaves idx unchanged.
                if (nextId > 0)
                    idx = nextId;
            }
        }
        catch (Exception exc)
        {
            // Logs and rethrows the original exception, so the caller still sees the parser's
            // failure.
            logger.LogError(exc);
            throw;
        }
    }

    /// <summary>
    /// Returns the first index at or after idx whose byte equals a known command value, or
    /// buffer.Length if there is none. For example, a buffer of two unknown bytes followed by a
    /// command byte, scanned from 0, yields 2. A data byte that happens to equal a command value
    /// also stops the scan.
    /// </summary>
    private static int ScanUntilNextCmd(byte[] buffer, int idx)
    {
        while (idx < buffer.Length)
        {
            var cmd = buffer[idx];
            if (BionicConstants.Instance.Common.CMD.GET_VARIABLE == cmd ||
                cmd == 0xb7 ||
                BionicConstants.Instance.Common.CMD.SET_VARIABLE == cmd ||
                BionicConstants.Instance.Common.CMD.ACTION_FAMILY == cmd ||
                BionicConstants.Instance.Common.CMD.DEVICE_REPORT == cmd ||
                BionicConstants.Instance.Common.CMD.BULK_SEND_HEADER == cmd ||
                BionicConstants.Instance.Common.CMD.BULK_SEND_BODY == cmd ||
                BionicConstants.Instance.Common.CMD.BULK_SEND_FOOTER == cmd ||
                BionicConstants.Instance.Common.CMD.UPLOAD_FIRMWARE == cmd ||
                BionicConstants.Instance.Common.CMD.DEVICE_PACKET == cmd)
                break;
            idx++;
        }

        return idx;
    }

    /// <summary>
    /// A firmware reply takes 4 bytes: command, two bytes of bulk type and a status byte at idx+3.
    /// Status 0 means ready (send data), 1 not supported, 2 CRC verified, 3 CRC error, 4 updated
    /// and 5 update failed. Other values are reported as a bad reply. Every path except the length
    /// check advances by exactly 4.
    /// </summary>
    private async Task<int> ProcessFirmwareBuffer(Peripheral? peripheral, byte[] buffer, int idx = 0)
    {
        // Fewer than 4 bytes left returns -1, which stops the dispatcher for this buffer.
        if (buffer.Length - idx < 4)
        {
            logger.LogWarning("[B6] should be 4 bytes");
            var hexString = BitConverter.ToString(buffer);
            logger.LogInformation($"{hexString}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        string? err = null;
        var errCode = FirmwareUploadError.NoError;
        var state = FirmwareUploadState.Starting;
        var sendNextBulk = false;
        // When called from the dispatcher the byte already equals UPLOAD_FIRMWARE, so this branch
        // only matters for other callers.
        if (buffer[idx] != BionicConstants.Instance.Common.CMD.UPLOAD_FIRMWARE)
        {
            err = "Bad Firmware reply";
            errCode = FirmwareUploadError.BadPeripheralReply;
            state = FirmwareUploadState.Aborted;
            LogEvent(peripheral,
                ClientEventType.FirmwareUploadDoneWithError,
                err,
                FirmwareUploadError.BadPeripheralReply.ToString());
        }
        else if (buffer[idx + 1] == 4 && buffer[idx + 2] == 0x10)
        {
            logger.LogInformation("Peripheral will now reboot in bootloader mode and we will loose connection");
            return idx + 4;
        }
        else if (buffer[idx + 3] == 1)
        {
            // The two bytes after the command are read as a 16-bit bulk type, used only in the
            // error text.
            var bulkType = BitConverter.ToInt16(buffer, idx + 1);
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.RemoteNotSupported,
                State = FirmwareUploadState.OperationNotPermitted,
                ErrorStr = "Bulk " + bulkType + " is not supported by peripheral",
                Peripheral = peripheral
            });
            LogEvent(peripheral,
                ClientEventType.FirmwareUploadDoneWithError,
                bulkFileShort,
                FirmwareUploadError.RemoteNotSupported.ToString());
            logger.LogError("Bulk is not supported");

            return idx + 4;
        }
        else if (buffer[idx + 3] == 0 && bulkIsUploading)
        {
            logger.LogDebug("Peripheral is ready and willing.  Firmware is supported");
            sendNextBulk = true;
        }
        else if (buffer[idx + 3] == 2 && bulkIsUploading)
        {
            // Clearing the flag here means a later status 0 or 2 is no longer treated as part of
            // this upload.
            bulkIsUploading = false;
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.NoError,
                State = FirmwareUploadState.VerifiedCRC,
                Peripheral = peripheral
            });

            logger.LogInformation("Firmware uploaded to peripheral and CRC validated");
            return idx + 4;
        }
        else if (buffer[idx + 3] == 3)
        {
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.RemoteCrcError,
                State = FirmwareUploadState.Failed,
                ErrorStr = "Completed firmware upload with CRC error",
                Peripheral = peripheral
            });
            LogEvent(peripheral,
                ClientEventType.FirmwareUploadDoneWithError,
                bulkFileShort,
                FirmwareUploadError.RemoteCrcError.ToString());
            logger.LogError("Firmware uploaded to peripheral with CRC error");

            return idx + 4;
        }
        else if (buffer[idx + 3] == 4)
        {
            bulkIsUploading = false;
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.NoError,
                State = FirmwareUploadState.VerifiedUpdate,
                Peripheral = peripheral
            });
            logger.LogInformation("Firmware uploaded and updated on peripheral successfully");
            LogEvent(peripheral, ClientEventType.FirmwareUploadDone, bulkFileShort);

            return idx + 4;
        }
        else if (buffer[idx + 3] == 5)
        {
            bulkIsUploading = false;
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.RemoteOperationFailed,
                State = FirmwareUploadState.Failed,
                ErrorStr = "Remote update failed",
                Peripheral = peripheral
            });
            LogEvent(peripheral,
                ClientEventType.FirmwareUploadDoneWithError,
                bulkFileShort,
                FirmwareUploadError.RemoteOperationFailed.ToString());
            logger.LogError("Firmware update on peripheral failed");

            return idx + 4;
        }
        else
        {
            err = "Unknown error.  Got " + buffer[idx + 3].ToString("x");
            errCode = FirmwareUploadError.BadPeripheralReply;
            state = FirmwareUploadState.Aborted;
            LogEvent(peripheral,
                ClientEventType.FirmwareUploadDoneWithError,
                bulkFileShort,
                FirmwareUploadError.BadPeripheralReply.ToString());
        }

        // Only the first and last branches set err. They report to the upload handler here and
        // then return idx+4.
        if (err != null)
        {
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = errCode,
                State = state,
                ErrorStr = err,
                Peripheral = peripheral
            });
            logger.LogError(err);

            return idx + 4;
        }

        if (sendNextBulk)
        {
            // In-memory contents take priority. Otherwise the file text is read through IIOService
            // and decoded as hexadecimal, so a file containing "0A1B" yields the two bytes 0x0A
            // and 0x1B.
            var data = bulkContents ??
                       Convert.FromHexString(Manager.Instance.GetService<IIOService>().ReadAllText(bulkFile));
            // This call is awaited, so ProcessIncomingBufferAsync does not parse the rest of the
            // incoming buffer until the whole upload has been sent.
            await SendBulkAsync(peripheral, data, BionicConstants.Instance.Common.CMD.UPLOAD_FIRMWARE, 0xab);
        }

        return idx + 4;
    }

    /// <summary>
    /// A report reply takes 3 bytes: command, report type and status. Report data itself arrives
    /// through a bulk transfer whose footer calls the same report handler.
    /// </summary>
    private int ProcessReportBuffer(Peripheral? peripheral, byte[] buffer, int idx)
    {
        var l = buffer.Length - idx;
        if (l < 3)
        {
            logger.LogWarning($"[B4] Report should be 3 bytes:{l}");
            var hexString = BitConverter.ToString(buffer);
            logger.LogDebug($"{hexString}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        var rtype = buffer[idx + 1];
        var rstatus = buffer[idx + 2];
        var status = "";

        // A status that matches none of the three constants leaves status empty and only reaches
        // the debug log.
        if (rstatus == BionicConstants.Instance.Common.FLAGS_DEVICE_REPORT_RET.NOT_SUPPORTED)
        {
            status = "NOT supported";
            reportEventHandlers[peripheral.Id]
                .Invoke(this, new ReportEventArgs { Exception = new ArgumentException("Report is not supported") });
        }
        else if (rstatus == BionicConstants.Instance.Common.FLAGS_DEVICE_REPORT_RET.NO_DATA)
        {
            // An empty report is built from the type alone, with no bulk bytes, handed to the
            // handler and logged as done.
            status = "empty";
            Report? report = Report.ReportFromBulk(rtype, null, peripheral);
            reportEventHandlers[peripheral.Id].Invoke(this, new ReportEventArgs { Report = report });
            LogEvent(peripheral, ClientEventType.ReportDone, report.Name);
        }
        else if (rstatus == BionicConstants.Instance.Common.FLAGS_DEVICE_REPORT_RET.SUPPORTED)
        {
            status = "supported";
        }

        logger.LogDebug($"{rtype} is {status}");

        return idx + 3;
    }

    /// <summary>
    /// Needs at least 4 bytes, then Action.ActionFromBuffer parses the action from idx. The advance
    /// depends on status: 5 bytes as a base, plus the reply length when Completed, or plus one when
    /// CompletedWithError. For example, a completed action with a 3-byte reply moves idx by 8, and
    /// a running one by 5.
    /// </summary>
    private int ProcessActionBuffer(Peripheral? peripheral, byte[] buffer, int idx)
    {
        if (buffer.Length - idx < 4)
        {
            logger.LogWarning($"[B2] Action should be 4 bytes:{buffer.Length - idx}");
            var hexString = BitConverter.ToString(buffer);
            logger.LogDebug($"{hexString}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        var action = Action.ActionFromBuffer(buffer, idx);

        // The next action in the buffer
        var nextFreeIndex = 5; // byte 1 is cmd, byte 2 is actionTypeId ...

        if (action.Status == (long)ActionStatus.Completed)
        {
            nextFreeIndex += action.Reply?.Length ?? 0;
            LogEvent(peripheral, ClientEventType.ActionDone, action.Name);
        }
        else if (action.Status == (long)ActionStatus.CompletedWithError)
        {
            LogEvent(peripheral,
                ClientEventType.ActionDoneWithError,
                action.Name,
                action.ErrorCode.ToString());
            nextFreeIndex++;
        }

        var eArgs = new ActionEventArgs { Action = action };
        // Unlike the other parsers this uses TryGetValue, so an action reply for a peripheral with
        // no registered handler is parsed and skipped instead of throwing.
        if (actionEventHandlers.TryGetValue(peripheral.Id, out var resp)) resp.Invoke(this, eArgs);

        idx += nextFreeIndex;

        return idx;
    }

    private async Task<int> ProcessVariableBufferAsync(Peripheral? peripheral, byte[] buffer, int idx)
    {
        var actualLen = buffer.Length - idx;
        // 6 Variable command, low byte variable type
        //            .High byte variable type
        //            .Status type
        //            .Datatype
        //            .Byte

        // 6 = 1+4, which is the 5 first bytes
        // 7= 5 +L, which is what the variable is
        if (actualLen < 7)
        {
            // Reached with 0 to 6 bytes left. Returning -1 makes the dispatcher drop the rest of
            // the buffer.
            logger.LogWarning($"[B0] Variable buffer should be at least 5 bytes:{actualLen}");
            logger.LogDebug($"{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        // The four bytes after the command are read as one 32-bit type id and resolved through
        // VariableTypes.
        var variableTypeId = BitConverter.ToUInt32(buffer, idx + 1);
        var variableType = VariableTypes.ById(variableTypeId);
        if (null == variableType)
        {
            logger.LogWarning($"Unknown variableType {variableTypeId}={variableTypeId:x}");
            var hexString = BitConverter.ToString(buffer);
            logger.LogInformation($"{hexString} len={buffer.Length}, idx:{idx}");
            // An unknown type skips 6 bytes, and the rescan at the end moves on to the next
            // command byte.
            idx += 6;
        }
        else
        {
            var variable = ByteHelper.VariableFromBuffer(buffer, idx);
            // Awaited before the cursor moves, so handlers and database logging for this variable
            // finish before the next command in the buffer is parsed.
            await ProcessVariableAsync(peripheral, variable).ConfigureAwait(false);
            // TEXT and BUFFER variables, and all variables from the second name check, consume up
            // to 20 bytes. Otherwise the size is 6 plus DataSize, with 6 more for a trailing
            // timestamp on IsB3CPeripheral devices. Since IsB3CPeripheral excludes both name
            // checks, the final else applies only to IsRheo3 peripherals.
            if (variableType.DataType == BionicConstants.Instance.Common.DATATYPE.TEXT ||
                variableType.DataType == BionicConstants.Instance.Common.DATATYPE.BUFFER)
                idx += Math.Min(actualLen, 20);
            else if (IsProprioFoot(peripheral))
                idx +=
                    Math.Min(actualLen,
                        20);
            else if (IsB3CPeripheral(peripheral))
            {
                //Extra timestamp
                if (actualLen >= 6 + variableType.DataSize + 6)
                {
                    // The trailing timestamp is a 32-bit seconds value followed by a 16-bit
                    // milliseconds value, both after the data. With DataSize 4 they sit at idx+10
                    // and idx+14, and the variable consumes 16 bytes. The time is only logged.
                    var sec = BitConverter.ToUInt32(buffer, idx + 6 + variableType.DataSize);
                    var ms = BitConverter.ToUInt16(buffer, idx + 6 + variableType.DataSize + 4);
                    var logAtTimestamp =
                        DateUtils.DateTimeFromEpocMs(sec * 1000 +
                                                     ms);
                    logger.LogTrace(variable.VariableType.Name + " peripheralAt:" + logAtTimestamp.ToStringMs());
                }

                // Math.Min keeps the cursor inside the buffer when the timestamp bytes did not
                // arrive.
                idx += Math.Min(actualLen, 6 + variableType.DataSize + 6);
            }
            else
                idx += 6 + variableType.DataSize;
        }

        // Newer peripherals do not always interleave command buffers
        // Try to skip broken buffers for various reasons
        return ScanUntilNextCmd(buffer, idx);
    }

    private Task<int> ProcessRebootBufferAsync(Peripheral? peripheral, byte[] buffer, int idx)
    {
        // Hard-coded flag values used when the constants table lacks the reboot flags. Each is
        // replaced by the matching constant when GetConstant succeeds.
        byte AppConfirmedSSW = 0x00;
        byte NoRebootSSW = 0x01;
        byte RebootedSSW = 0x02;

        try
        {
            // These got added later
            AppConfirmedSSW = (byte)BionicConstants.Instance.GetConstant("FLAGS_REBOOT_RET.SUPPORTED").LongValue();
            NoRebootSSW = (byte)BionicConstants.Instance.GetConstant("FLAGS_REBOOT_RET.NOT_SUPPORTED").LongValue();
            RebootedSSW = (byte)BionicConstants.Instance.GetConstant("FLAGS_REBOOT_RET.COMPLETE").LongValue();
        }
        catch (Exception)
        {
            logger.LogWarning("Current constants do not have reboot flags. Will use hardcoded ones");
        }

        logger.LogDebug("Got reboot message " + BitConverter.ToString(buffer));

        // The flag sits at idx+3 and every branch consumes 4 bytes. The result is wrapped in a
        // completed task, so the method does no asynchronous work.
        var rebootFlag = buffer[idx + 3];
        // "Will reboot" and "no reboot" both carry the values captured by RebootAsync and the raw
        // flag; an unknown flag carries an ArgumentException instead.
        if (rebootFlag == AppConfirmedSSW)
        {
            logger.LogInformation("Peripheral will reboot after next powercycle");
            rebootEventHandlers[peripheral.Id]?.Invoke(this, new RebootEventArgs
            {
                SerialNumberBefore = rebootSerialBefore,
                FirmwareRevisionBefore = rebootFirmwareRevisionBefore,
                DidReboot = false,
                WillReboot = true,
                RebootFlag = rebootFlag
            });
            return Task.FromResult(idx + 4);
        }

        if (rebootFlag == NoRebootSSW)
        {
            logger.LogInformation("Peripheral does not support reboot");
            rebootEventHandlers[peripheral.Id]?.Invoke(this, new RebootEventArgs
            {
                SerialNumberBefore = rebootSerialBefore,
                FirmwareRevisionBefore = rebootFirmwareRevisionBefore,
                DidReboot = false,
                WillReboot = false,
                RebootFlag = rebootFlag
            });
            return Task.FromResult(idx + 4);
        }

        if (rebootFlag != RebootedSSW)
        {
            logger.LogInformation($"Peripheral sent bad flag {rebootFlag:x}");
            rebootEventHandlers[peripheral.Id]?.Invoke(this, new RebootEventArgs
            {
                Exception = new ArgumentException("Unknown flag: " + rebootFlag.ToString("x")),
                DidReboot = false,
                WillReboot = false,
                RebootFlag = rebootFlag
            });

            return Task.FromResult(idx + 4);
        }

        logger.LogInformation("Peripheral has reboot");
        logger.LogDebug("Will ask for serial and firmware revision string");

        BionicConstants.Instance.GetConstant("VAR.BASE_DIS_SERIAL_NUMBER");
        BionicConstants.Instance.GetConstant("VAR.BASE_DIS_FIRMWARE_REVISION");

        // The rebooted case is the only one without RebootFlag and reports DidReboot true.
        if (rebootEventHandlers[peripheral.Id] != null)
        {
            rebootEventHandlers[peripheral.Id]?.Invoke(this, new RebootEventArgs
            {
                FirmwareRevisionBefore = rebootFirmwareRevisionBefore,
                SerialNumberBefore = rebootSerialBefore,
                DidReboot = true,
                WillReboot = false
            });
        }

        return Task.FromResult(idx + 4);
    }

    private int ProcessBulkBuffer(Peripheral? peripheral, byte[] buffer, int idx = 0)
    {
        var cmd = buffer[idx];
        var len = buffer.Length - idx;

        // Ensure, we got the length specified in the docs
        if (cmd == 0xC0 && len < 6)
        {
            logger.LogWarning($"[C0] Bulk header should be 6 or 7 bytes:{len}");
            logger.LogDebug($"buffer:{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        if (cmd == 0xC1 && len < 20)
        {
            logger.LogWarning($"[C1] Bulk body should be 20 bytes:{len}"); //Dont waste time, move on!
            logger.LogDebug($"buffer:{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        if (cmd == 0xC2 && len < 4)
        {
            logger.LogWarning($"[C2] Bulk footer should 4 bytes: {len}");
            logger.LogDebug($"buffer:{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
            return -1;
        }


        // Moves past the command byte. Each branch then reads its fields from idx and returns the
        // index after them.
        idx++;
        if (cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_HEADER)
        {
            // header
            idx = bulk.SetWithBuffer(buffer, idx, IsProprioFoot(peripheral));
            logger.LogDebug(
                $"Header sendId:{bulk.SendId}, transmitId:{bulk.TransmitId}, bodySize:{bulk.BodySize}, expected size:{bulk.ExpectedSize}");
        }
        else if (cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_BODY)
        {
            // body
            if (bulk.State != ThreadSafeBulk.BulkState.Processing)
                logger.LogError($"Got BULK_SEND_BODY ({BionicConstants.Instance.Common.CMD.BULK_SEND_BODY:X}, " +
                                $"but have not received BULK_SEND_HEADER ({BionicConstants.Instance.Common.CMD.BULK_SEND_HEADER:X}). " +
                                $"This will not end well");

            var transmitId = buffer[idx++];
            if (transmitId != bulk.TransmitId) logger.LogError($"Mismatch transmit id, expected:{bulk.TransmitId}, got:{transmitId}");
            // there is a bug, so that we my overstepp the last bulk.  Detect this and fix it
            int m = bulk.BodySize;
            // The last body is trimmed to the bytes still expected. With ExpectedSize 40, BodySize
            // 18 and Count 36, m becomes 4, so only 4 bytes are appended while idx still advances
            // by 18.
            if (bulk.ExpectedSize - bulk.Count < bulk.BodySize) m = (int)bulk.ExpectedSize - bulk.Count;
            var body = new byte[m];

            if (m < bulk.BodySize) logger.LogDebug($"We got last bulk: len={m}");

            try
            {
                // Copy and append failures are logged and swallowed, so the loop continues and any
                // shortfall shows up later as a size or CRC mismatch at the footer.
                Buffer.BlockCopy(buffer, idx, body, 0, m);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }

            idx += bulk.BodySize;

            // Append
            try
            {
                bulk.AddRange(body);
            }
            catch (Exception e)
            {
                logger.LogError(e);
            }

            bulk.State = ThreadSafeBulk.BulkState.Processing;
            logger.LogTrace("Body " + BitConverter.ToString(body));
            var idx2 = bulk.Count;
            // Progress is logged when the byte count is a multiple of 100 up to 900, a multiple of
            // 1000, or equal to the expected size.
            if ((idx2 < 901 && idx2 % 100 == 0) || idx2 % 1000 == 0 || idx2 == bulk.ExpectedSize)
                logger.LogDebug($"Bulk {bulk.Count}/{bulk.ExpectedSize}");
        }
        else if (cmd == BionicConstants.Instance.Common.CMD.BULK_SEND_FOOTER)
        {
            // footer
            var footerTransmitId = buffer[idx++];
            if (footerTransmitId != bulk.TransmitId)
                logger.LogError($"Mismatch transmit id, expected {bulk.TransmitId}, got {footerTransmitId}");

            // The footer carries the sender's CRC16 after the transmit id. It is compared with the
            // CRC the bulk object computes over the bytes received.
            var bulkcrc = BitConverter.ToUInt16(buffer, idx);
            idx += 2;
            bulk.State = ThreadSafeBulk.BulkState.Processed;

            var cCrc = bulk.CRC16();

            Report? report = null;
            BulkException? exception = null;
            var transmitId = bulk.TransmitId;

            var passed = true;
            var options = Manager.Instance.GetService<IPeripheralAdapterOptions>();
            if (bulkcrc != cCrc)
            {
                logger.LogError(
                    $"CRC Mismatch. Footer says CRC16={bulkcrc:X}, calcCRC16={cCrc:X} bulk.Count:{bulk.Count}, bulk.ExpectedSize:{bulk.ExpectedSize}, bodySize:{bulk.BodySize}");
                // The adapter options decide whether a CRC mismatch is tolerated. If it is not,
                // the handler gets a BulkCrcException and no report is built.
                if (options.IgnoreBulkCrcError)
                {
                    // ignore, continue working with bulk even if crc is wrong
                    passed = true;
                    logger.LogWarning("Will try to ignore CRC, recover and use bulk anyway!");
                }
                else
                {
                    passed = false;
                    LogEvent(peripheral, ClientEventType.ReportDoneWithError, transmitId.ToString(), "CRC fail");
                    exception = new BulkCrcException();
                }
            }

            if (passed)
            {
                logger.LogDebug($"CRC {bulkcrc:x}");
                // All we got, we got
                if (bulk.ExpectedSize != bulk.Count)
                {
                    // Get reports, for some reason encounter bulk with less length
                    logger.LogError($"Expected bulk size:{bulk.ExpectedSize}, real:{bulk.Count}");
                    if (options.IgnoreBulkSizeMismatch)
                    {
                        // ignore, continue working with bulk even if bulk size is wrong
                        passed = true;
                        logger.LogWarning("Will try to ignore bulk size mismatch, recover and use bulk anyway!");
                    }
                    else
                    {
                        passed = false;
                        LogEvent(peripheral,
                            ClientEventType.ReportDoneWithError,
                            transmitId.ToString(),
                            "bulk size mismatch");
                        exception = new BulkSizeException();
                    }
                }

                if (passed)
                {
                    // Some adapter may register temporary bulk handlers, while others does not
                    try
                    {
                        // The transmit id selects the report type. The report is saved in its own
                        // context, and any failure becomes a BulkException for the handler.
                        report = Report.ReportFromBulk(transmitId, bulk.ToArray(), peripheral);

                        using (var ctx = Manager.Instance.GetContext())
                        {
                            ctx.Reports.Add(report); // Adding report with a peripheral reference (object)
                            ctx.Entry(report.Peripheral).State = EntityState
                                .Unchanged; // This is the equivalent of adding (inserting) a report with peripherialId (string)
                            ctx.SaveChanges(); // It is not supported to have both a reference and referenced id op same object
                        }
                    }
                    catch (Exception exc)
                    {
                        logger.LogError(exc, "Unable to generate report");
                        exception = new BulkException(exc.Message);
                    }

                    LogEvent(peripheral, ClientEventType.ReportDone, transmitId.ToString());
                }
            }

            if (exception != null)
            {
                // Hack to support an explosion of exception classes
                exception.ExpectedCrc = bulkcrc;
                exception.ExpectedSize = bulk.ExpectedSize;
                exception.Bulk = bulk.ToArray();
                exception.SendId = bulk.SendId;
                exception.TransmitId = bulk.TransmitId;
            }

            // The handler receives either a report, or an exception carrying the CRC, expected
            // size, raw bytes and both ids; report stays null on every failure path.
            reportEventHandlers[peripheral.Id].Invoke(this, new ReportEventArgs { Report = report, Exception = exception });
        }
        else
        {
            logger.LogError("Bad bulk. We should not be here!");
        }

        return idx;
    }

    public virtual async Task StartActionAsync(Peripheral? peripheral, Action action, EventHandler<ActionEventArgs> resp)
    {
        // The handler is stored before the command is sent, so a fast reply cannot arrive before
        // it is registered.
        actionEventHandlers[peripheral.Id] = resp;
        await SendBufferAsync(peripheral, action.StartActionBuffer(true));

        LogEvent(peripheral, ClientEventType.ActionStarted, action.Name);
    }

    /// <summary>
    /// Each subscription starts the action again and emits every action update, completing once the
    /// status is no longer Running. The task from StartActionAsync is not awaited, and disposing
    /// the subscription leaves the handler registered until a later request replaces it.
    /// </summary>
    public IObservable<Action> StartAction(Peripheral? peripheral, Action action)
    {
        var observable = Observable.Create<Action>(ob =>
        {
            StartActionAsync(peripheral, action, (o, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    return;
                }

                ob.OnNext(e.Action);

                if (e.Action.Status != (long)ActionStatus.Running)
                    ob.OnCompleted();
            });

            return () => { };
        });

        return observable;
    }

    /// <summary>
    /// Sends the stop command and logs a cancellation; the action handler registered by
    /// StartActionAsync stays in place.
    /// </summary>
    public virtual async Task StopActionAsync(Peripheral? peripheral, Action action)
    {
        await SendBufferAsync(peripheral, action.StopActionBuffer(true));

        LogEvent(peripheral, ClientEventType.ActionCancelled, action.Name);
    }


    /// <summary>
    /// The handler is registered before the request goes out. It is later called by
    /// ProcessReportBuffer or by the bulk footer in ProcessBulkBuffer.
    /// </summary>
    public virtual async Task GetReportAsync(Peripheral? peripheral, Report report, EventHandler<ReportEventArgs> resp)
    {
        reportEventHandlers[peripheral.Id] = resp;
        await SendBufferAsync(peripheral, report.GetReportBuffer());

        LogEvent(peripheral, ClientEventType.ReportStarted, report.Name);
    }

    /// <summary>
    /// String and numeric ids are both resolved to a Report through Report.ReportFromId before the
    /// shared overload runs.
    /// </summary>
    public virtual Task GetReportAsync(Peripheral? peripheral, string reportId, EventHandler<ReportEventArgs> resp)
    {
        var r = Report.ReportFromId(reportId);
        return GetReportAsync(peripheral, r, resp);
    }

    public virtual Task GetReportAsync(Peripheral? peripheral, long reportId, EventHandler<ReportEventArgs> resp)
    {
        var r = Report.ReportFromId(reportId);
        return GetReportAsync(peripheral, r, resp);
    }

    /// <summary>
    /// Emits exactly one report and completes, or errors. The subscribe body awaits done, so it
    /// stays pending until the reply arrives.
    /// </summary>
    public IObservable<Report> GetReport(Peripheral? peripheral, long reportId)
    {
        var observable = Observable.Create<Report>(async ob =>
        {
            // With TaskCreationOptions.None, code awaiting done may continue inline on the thread
            // that runs the handler, which is inside incoming-buffer processing.
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.None);
            await GetReportAsync(peripheral, reportId, (o, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    done.TrySetException(e.Exception);
                    return;
                }

                ob.OnNext(e.Report);
                ob.OnCompleted();
                done.TrySetResult(true);
            });
            await done.Task;
            return () => { };
        });

        return observable;
    }

    /// <summary>
    /// Only sends the 4-byte upload request; the data itself goes out later, when the peripheral
    /// answers with status 0 and ProcessFirmwareBuffer calls SendBulkAsync. When contents are
    /// supplied, BulkFile is used unchanged as the label; otherwise only its file name is used.
    /// </summary>
    public Task UploadBulkAsync(Peripheral? peripheral, BulkUploadInfo bulkUploadInfo,
        EventHandler<BulkUploadEventArgs> handler)
    {
        bulkFile = bulkUploadInfo.BulkFile;
        bulkFileShort = bulkUploadInfo.BulkContents == null ? new FileInfo(bulkFile).Name : bulkFile;
        bulkContents = bulkUploadInfo.BulkContents;
        bulkUploadEventHandlers[peripheral.Id] = handler;
        bulkBufferPostDelay = bulkUploadInfo.BufferPostDelay;
        bulkIsUploading = true;
        bulksPerBuffer = bulkUploadInfo.BulksPerBuffer;
        bulkBodySize = bulkUploadInfo.BulkBodySize;

        // ValidateBulk runs after the fields and handler are stored; a returned exception is
        // thrown to the caller.
        var err = ValidateBulk(bulkBodySize, bulksPerBuffer);
        if (err != null)
            throw err;

        // The Starting event is raised synchronously, before the request is sent, so subscribers
        // see it while UploadBulkAsync is still running.
        bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
        {
            Error = FirmwareUploadError.NoError,
            State = FirmwareUploadState.Starting,
            Peripheral = peripheral
        });
        LogEvent(peripheral, ClientEventType.FirmwareUploadStarted, bulkFileShort);

        return Task.Run(async () =>
        {
            // Only the first two bytes of BitConverter.GetBytes(BulkType) go into the request; the
            // status byte sent is 0.
            var btype = BitConverter.GetBytes(bulkUploadInfo.BulkType);
            var firmwareUpload = new byte[]
            {
                BionicConstants.Instance.Common.CMD.UPLOAD_FIRMWARE, btype[0], btype[1], 0
            };
            await SendBufferAsync(peripheral, firmwareUpload, bulkBufferPostDelay);
        });
    }

    /// <summary>
    /// The default accepts every body size and packing; subclasses can return an exception to
    /// reject them.
    /// </summary>
    protected virtual Exception? ValidateBulk(int bulkBodySize, int bulksPerBuffer)
    {
        return null;
    }

    // This is how the bulk is actually sent
    private async Task SendBulkAsync(Peripheral? peripheral, byte[] data, byte sendId, byte transmitId)
    {
        var currentBulk = 1;
        // An estimate used only for progress. For 1000 bytes with 18-byte bodies and 4 bodies per
        // buffer this gives 1000/72 + 2 = 15.
        var totalBulks = data.Length / (bulkBodySize * bulksPerBuffer) + 2;

        try
        {
            // header
            var len = BitConverter.GetBytes(data.Length);
            // The header holds the command, send and transmit ids, and the four bytes of
            // data.Length. The body size is appended only when it differs from 18, making the
            // header one byte longer.
            var bulkHeader = new List<byte>
            {
                0xC0, sendId, transmitId, len[0], len[1], len[2],
                len[3]
            };
            if (bulkBodySize != 18) // Special case
                bulkHeader.Add(bulkBodySize);

            await SendBulkBufferAsync(peripheral, bulkHeader.ToArray(), bulkBufferPostDelay);

            // Send a "starting transfer" event.  This might be better placed up the stack
            // when we move the firmware uploader to upload in it's own
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.NoError,
                Peripheral = peripheral,
                CurrentBulk = currentBulk,
                TotalBulks = totalBulks,
                State = FirmwareUploadState.Uploading
            });

            // Bulks
            var i = 0;
            while (i < data.Length)
            {
                var bulks = new List<byte>();

                // Constant buffer size (18, 19, 20 byte)
                for (var j = 0; j < bulksPerBuffer; j++)
                {
                    // Between packets i advances by one body size, and once more after each buffer
                    // at the end of the loop. With 40 bytes, body size 18 and 2 per buffer, the
                    // first buffer carries offsets 0 and 18, and the second carries offset 36 and
                    // then stops at 54.
                    i += j > 0
                        ? bulkBodySize
                        : 0; // Last increment is attempted used as part of a new index guard

                    if (i >= data.Length)
                        break;

                    // The packet is allocated at full size, so a final short packet is
                    // zero-padded. In the 40-byte example it holds 4 data bytes followed by 14
                    // zeros.
                    var bulkBuffer = new byte[bulkBodySize + 2];
                    bulkBuffer[0] = 0xC1;
                    bulkBuffer[1] = transmitId;

                    Buffer.BlockCopy(data, i, bulkBuffer, 2, Math.Min(bulkBodySize, data.Length - i));
                    bulks.AddRange(bulkBuffer);
                }

                currentBulk++;
                await SendBulkBufferAsync(peripheral, bulks.ToArray(), bulkBufferPostDelay);
                bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
                {
                    Error = FirmwareUploadError.NoError,
                    Peripheral = peripheral,
                    CurrentBulk = currentBulk,
                    TotalBulks = totalBulks,
                    State = FirmwareUploadState.Uploading
                });
                i += bulkBodySize;
            }

            // Footer
            var crcCcitt = BitConverter.GetBytes(CRC16Utils.CRC16(data));
            var footer = new byte[] { 0xC2, transmitId, crcCcitt[0], crcCcitt[1] };
            await SendBulkBufferAsync(peripheral, footer, bulkBufferPostDelay);

            // At this point the data is correctly transmitted, but still needs verification
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.NoError,
                Peripheral = peripheral,
                CurrentBulk = currentBulk,
                TotalBulks = totalBulks,
                State = FirmwareUploadState.Completed
            });
        }
        catch (Exception e)
        {
            logger.LogError(e, "Error during bulk upload");
            bulkUploadEventHandlers[peripheral.Id].Invoke(this, new BulkUploadEventArgs
            {
                Error = FirmwareUploadError.BadPeripheralReply,
                State = FirmwareUploadState.Aborted
            });
        }
    }

    // Reactive wrapper around UploadBulkAsync
    public IObservable<BulkUploadEventArgs> UploadBulk(Peripheral? peripheral, BulkUploadInfo bui)
    {
        // Maps upload events to the observer. Error states and exceptions call OnError,
        // VerifiedUpdate completes, and every other state, including VerifiedCRC, is emitted with
        // OnNext. The subscribe body awaits done until one of the ending cases runs.
        var observable = Observable.Create<BulkUploadEventArgs>(async ob =>
        {
            // RunContinuationsAsynchronously keeps the subscribe body's continuation from running
            // inline inside the handler, which may run on the incoming-buffer path.
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            await UploadBulkAsync(peripheral, bui,
                (o, e) =>
                {
                    if (e.Exception != null)
                    {
                        ob.OnError(e.Exception);
                        done.TrySetException(e.Exception);
                        return;
                    }

                    logger.LogDebug($"e.State: {e.State}");
                    switch (e.State)
                    {
                        case FirmwareUploadState.Disconnecting:
                        case FirmwareUploadState.Aborted:
                        case FirmwareUploadState.SignatureMismatch:
                        case FirmwareUploadState.OperationNotPermitted:
                        case FirmwareUploadState.Failed:
                        {
                            // We use pattern of having last tcp okay, before we set fail, this is not always correct

                            var uploadException = new BulkUploadException($"Firmware upload error {e.State}", e);
                            ob.OnError(uploadException);
                            done.TrySetException(uploadException);
                            return;
                        }
                        case FirmwareUploadState.VerifiedUpdate:
                            ob.OnCompleted();
                            done.TrySetResult(true);
                            break;
                        default:
                            // Normal operation
                            ob.OnNext(e);
                            break;
                    }
                });
            await done.Task;
            return () => { };
        });

        return observable;
    }

    /// <summary>
    /// A device packet takes 20 bytes: command, a system-event byte and an 18-byte message that is
    /// copied out for the handler.
    /// </summary>
    private int ProcessDevicePacket(Peripheral? peripheral, byte[] buffer, int idx)
    {
        var l = buffer.Length - idx;
        if (l < 20)
        {
            logger.LogWarning($"[D0] Device packet should be 20 bytes:{l}");
            logger.LogDebug($"{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
            return -1;
        }

        logger.LogInformation($"{BitConverter.ToString(buffer)}, len={buffer.Length}, idx={idx}");
        var msg = new byte[18];
        Buffer.BlockCopy(buffer, idx + 2, msg, 0, 18);
        devicePacketEventHandlers[peripheral.Id].Invoke(this, new DevicePacketEventArgs
            { SystemEvent = buffer[idx + 1], Peripheral = peripheral, Message = msg });

        return idx + 20;
    }

    public async Task SendDevicePacketCommandAsync(Peripheral? peripheral, long sysCmd, byte[] msg,
        EventHandler<DevicePacketEventArgs> resp)
    {
        var constant = BionicConstants.Instance.GetConstant("CMD.DEVICE_PACKET");
        devicePacketEventHandlers[peripheral.Id] = resp;
        // The message is zero-padded to at least 18 bytes, and longer messages are kept whole. A
        // 5-byte message gives a 20-byte buffer whose last 13 bytes are zero; a null message sends
        // only the 2 header bytes.
        var buffer = new byte[2 + (msg != null ? Math.Max(msg.Length, 18) : 0)];
        buffer[0] = (byte)constant.LongValue();
        // Only the low byte of sysCmd is sent, so 0x1234 goes out as 0x34.
        buffer[1] = (byte)sysCmd; // Only low byte
        if (msg != null)
            Buffer.BlockCopy(msg, 0, buffer, 2, msg.Length);
        await SendBufferAsync(peripheral, buffer);
    }

    public IObservable<DevicePacketEventArgs> SendDevicePacketCommand(Peripheral? peripheral, long sysCmd, byte[] msg)
    {
        // Completes after the first device-packet reply or error for this peripheral.
        var observable = Observable.Create<DevicePacketEventArgs>(async ob =>
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            await SendDevicePacketCommandAsync(peripheral, sysCmd, msg, (o, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    done.TrySetException(e.Exception);
                    return;
                }

                ob.OnNext(e);
                ob.OnCompleted();
                done.TrySetResult(true);
            });
            await done.Task;
            return () => { };
        });

        return observable;
    }

    public async Task RebootAsync(Peripheral? peripheral, string deviceAppMode, byte flags,
        EventHandler<RebootEventArgs> resp = null)
    {
        // The handler may be null, since resp defaults to null. The reboot parser invokes it with
        // ?. so a missing callback is skipped.
        rebootEventHandlers[peripheral.Id] = resp;
        rebootSerialBefore = peripheral?.Id;
        rebootFirmwareRevisionBefore = peripheral?.FirmwareRevision;
        try
        {
            logger.LogWarning("Will reboot to: " + deviceAppMode);
            // The mode name is looked up as "DEVICE_APP_MODE." plus the given mode. The four bytes
            // of that value are sent with byte index 3 replaced by flags, so flags 1 keeps the
            // first three bytes and sends 1 last.
            var cfa = (uint)BionicConstants.Instance.GetConstant("DEVICE_APP_MODE." + deviceAppMode).LongValue();
            var device_app = BitConverter.GetBytes(cfa);
            device_app[3] = flags;
            await SendBufferAsync(peripheral, device_app);
        }
        catch (Exception e)
        {
            // A failed lookup or send is reported to the handler as an exception rather than
            // thrown.
            logger.LogError(e, "Error during reboot");
            rebootEventHandlers[peripheral.Id]?.Invoke(this, new RebootEventArgs { Exception = e });
        }
    }

    public IObservable<RebootEventArgs> Reboot(Peripheral? peripheral, string deviceAppMode, byte flags = 0)
    {
        // Completes on the first reboot reply, whether it says will reboot, no reboot or rebooted;
        // an exception in the reply becomes OnError.
        var observable = Observable.Create<RebootEventArgs>(async ob =>
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            await RebootAsync(peripheral, deviceAppMode, flags, (o, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    done.TrySetException(e.Exception);
                    logger.LogError(e.Exception);
                    return;
                }

                ob.OnNext(e);
                ob.OnCompleted();
                done.SetResult(true);
            });
            await done.Task;
            return () => { };
        });

        return observable;
    }


    // Get a variable, and wait for result (generally must not change, immideate resp, or resp if changed)
    // Resp are done on the variable level, not here
    public async Task<Variable> GetVariableAsync(Peripheral? peripheral, long variableId, byte flags = 0)
    {
        // Throws before anything is registered, so a disconnected peripheral never leaves a
        // pending entry.
        if (!IsConnected(peripheral))
            throw new NotConnectedException();

        var tcs = new TaskCompletionSource<Variable>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The callback is registered as non-notifying and completes the task on the first reply
        // for this variable. Nothing here adds a timeout or cancellation, so the await lasts until
        // VariableHandler calls back.
        VariableHandler.Add(peripheral, variableId, false, v => tcs.SetResult(v));
        VariableHandler.SetIsPending(peripheral, variableId);
        var buffer = ByteHelper.GetVariableBuffer(variableId, flags);
        await SendBufferAsync(peripheral, buffer).ConfigureAwait(false);
        return await tcs.Task.ConfigureAwait(false);
    }

    /// <summary>
    /// Emits a single variable and completes, or errors through the handler-based overload.
    /// </summary>
    public virtual IObservable<Variable> GetVariable(Peripheral? peripheral, long variableId)
    {
        var observable = Observable.Create<Variable>(async ob =>
        {
            var done = new TaskCompletionSource<Variable>(TaskCreationOptions.RunContinuationsAsynchronously);

            await GetVariableAsync(peripheral, variableId, 0, (s, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    done.TrySetException(e.Exception);
                    return;
                }

                ob.OnNext(e.Variable);
                ob.OnCompleted();
                done.SetResult(e.Variable);
            });
            await done.Task;
            return () => { };
        });

        return observable;
    }

    // Get a variable, and allow an event callback
    // callbacks must always be *before the command is sent*
    public virtual async Task GetVariableAsync(Peripheral? peripheral, long variableId, byte flags,
        EventHandler<GetVariableEventArgs> onGetVariable)
    {
        if (!IsConnected(peripheral))
        {
            // If client tries to set variable, when it is needed
            // lets just throw non connected exception!
            onGetVariable?.Invoke(this, new GetVariableEventArgs
            {
                Exception = new NotConnectedException(),
                Variable = null
            });
            logger.LogError("Not connected: " + VariableTypes.ById(variableId).Name);
        }

        // The notification bit in flags decides whether VariableHandler keeps the callback for
        // later notifications. A null callback, as passed by SetVariableFlags, registers nothing
        // but still marks the variable pending and sends the request.
        if (onGetVariable != null)
            VariableHandler.Add(peripheral, variableId,
                (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0,
                onGetVariable);
        VariableHandler.SetIsPending(peripheral, variableId);
        var buffer = ByteHelper.GetVariableBuffer(variableId, flags);
        await SendBufferAsync(peripheral, buffer);
    }

    public virtual async Task<Variable> SetVariableLogging(Peripheral? peripheral, Variable variable, bool logging)
    {
        // The logging flag rides on a get-variable request. Afterwards the chosen flag is ORed
        // into variable.Flags, and no bit is cleared.
        var flags = logging
            ? BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_LOGGING
            : BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_LOGGING;
        await SetVariableFlags(peripheral, variable, flags);
        variable.Flags |= flags;
        return variable;
    }

    public virtual async Task SetVariableNotifyingAsync(Peripheral? peripheral, Variable variable, bool notifying, CancellationToken cancellationToken = default)
    {
        // Same mechanism as SetVariableLogging, but variable.Flags is left unchanged.
        var flags = notifying
            ? BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION
            : BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION;
        await SetVariableFlags(peripheral, variable, flags);
    }

    /// <summary>
    /// Flag changes are sent as a get-variable request with no callback; any reply goes through the
    /// usual variable processing.
    /// </summary>
    private Task SetVariableFlags(Peripheral? peripheral, Variable variable, byte flags)
    {
        return GetVariableAsync(peripheral, variable.VariableTypeId, flags, null);
    }

    public virtual IObservable<bool> SetVariable(Peripheral? peripheral, Variable variable, bool confirm = false)
    {
        var observable = Observable.Create<bool>(async ob =>
        {
            // confirm picks SEND_CONFIRMATION, which makes SetVariableAsync wait for the
            // peripheral's reply. Without it the result is emitted straight after the send.
            var flags = confirm
                ? BionicConstants.Instance.Common.FLAGS_SET_VARIABLE.SEND_CONFIRMATION
                : BionicConstants.Instance.Common.FLAGS_SET_VARIABLE.NOT_SEND_CONFIRMATION;
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            await SetVariableAsync(peripheral, variable, flags, (o, e) =>
            {
                if (e.Exception != null)
                {
                    ob.OnError(e.Exception);
                    done.SetException(e.Exception);
                    return;
                }

                ob.OnNext(e.Confirmed);
                ob.OnCompleted();
                done.SetResult(e.Confirmed);
            });
            await done.Task;
            return () => { };
        });

        return observable;
    }

    public virtual async Task<bool> SetVariableAsync(Peripheral? peripheral, Variable variable, bool confirm = false)
    {
        if (!IsConnected(peripheral))
            throw new NotConnectedException();

        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // With confirm, the result becomes true when any reply for this variable type arrives,
        // without comparing values. Without confirm, the task is completed with false before the
        // buffer is even sent.
        if (confirm)
            VariableHandler.Add(peripheral, variable.VariableTypeId, false, a => { tcs.SetResult(true); });
        else
            tcs.SetResult(false);

        var flags = confirm
            ? BionicConstants.Instance.Common.FLAGS_SET_VARIABLE.SEND_CONFIRMATION
            : BionicConstants.Instance.Common.FLAGS_SET_VARIABLE.NOT_SEND_CONFIRMATION;
        var buffer = ByteHelper.SetVariableBuffer(variable, flags);
        await SendBufferAsync(peripheral, buffer);

        return await tcs.Task;
    }

    public virtual async Task SetVariableAsync(Peripheral? peripheral, Variable variable, byte flags,
        EventHandler<SetVariableEventArgs> onSetVariable)
    {
        // When disconnected the callback gets a NotConnectedException and nothing is sent.
        if (!IsConnected(peripheral))
        {
            // If client tries to set variable, when it is needed
            // lets just throw non connected exception!
            onSetVariable.Invoke(this, new SetVariableEventArgs
            {
                Exception = new NotConnectedException(),
                Variable = null
            });
            logger.LogError("Not connected");
            return;
        }

        // Confirmation is expected only when flags equals SEND_CONFIRMATION exactly; any other
        // value takes the immediate path below.
        var confirmation = flags == BionicConstants.Instance.Common.FLAGS_SET_VARIABLE.SEND_CONFIRMATION;

        if (confirmation)
            VariableHandler.Add(peripheral, variable.VariableTypeId, false, (o, e) =>
            {
                variable.Id = null; // This will force a new insert, even if the command does not change the value

                // Objects can not be shared between different threads/tasks/context instances
                _ = Task.Run(() => LogVariableAsync(peripheral, variable));

                // Confirmed compares the value that was sent with the value the peripheral
                // returned.
                onSetVariable(o, new SetVariableEventArgs
                {
                    Confirmed = VariableIsEqual(variable, e.Variable),
                    Exception = e.Exception,
                    Variable = e.Variable
                });
            });
        var buffer = ByteHelper.SetVariableBuffer(variable, flags);
        await SendBufferAsync(peripheral, buffer);
        // Without confirmation the variable is logged as a new row and the callback runs right
        // after the send, with Confirmed false.
        if (!confirmation)
        {
            // If not needed to send confirm, we just log variable
            // If confirmation is needed, we will log event when variable is confirmed
            variable.Id = null;
            await LogVariableAsync(peripheral, variable);

            onSetVariable(this, new SetVariableEventArgs
            {
                Confirmed = false,
                Variable = variable
            });
        }
    }

    /// <summary>
    /// True only when type ids, StringValue and NumValue all match. For example, sending NumValue 5
    /// and getting 5 back with the same string gives true. A null before gives false.
    /// </summary>
    private static bool VariableIsEqual(Variable? before, Variable? after)
    {
        if (before?.VariableTypeId == after?.VariableTypeId &&
            before != null &&
            before.StringValue.Equals(after?.StringValue) &&
            before != null &&
            before.NumValue.Equals(after?.NumValue)
           )
            return true;
        return false;
    }
}
