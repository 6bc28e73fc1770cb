/*
 * Frames, unframes and dispatches serial-port messages, and tracks per-peripheral variable values
 * and callbacks. SerialPortAdapterHelper reads raw bytes from a SerialPort and feeds them one at a
 * time into a SerialPortBuffer that lives across reads, so it can reassemble frames that start
 * with 0xAA or 0xAB. It checks each frame's trailing CRC16 and hands the payload to
 * ProcessBufferAction, while EncodeBuffer builds the same frame format for sending. ThreadSafeBulk
 * holds the bytes of a multi-part transfer behind a lock. VariableHandler keeps one VariableInfo
 * per (peripheral Id, variable id), caches values and invokes one-shot and persistent callbacks.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Utils;
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// Event data for a peripheral connection; Peripheral is the device concerned.
/// </summary>
public class PeripheralConnectedEventArgs : AdapterEventArgs
{
    public PeripheralConnectedEventArgs() : base() { }

    public Peripheral Peripheral { get; set; }
}

/// <summary>
/// Groups per-adapter event args for a disconnect of all peripherals, together with a HasError
/// flag.
/// </summary>
public class PeripheralDisconnectedAllEventArgs : EventArgs
{
    public PeripheralDisconnectedAllEventArgs() : base() { }
    public bool HasError { get; set; }
    public AdapterEventArgs[] AdapterEventArgs { get; set; }
}

public class PeripheralDisconnectedEventArgs : AdapterEventArgs
{
    public PeripheralDisconnectedEventArgs() : base() { }
}

public class PeripheralDiscoveredEventArgs : AdapterEventArgs
{
    public PeripheralDiscoveredEventArgs() : base() { }

    public ScanStatus ScanStatus { get; set; }
    public Peripheral Peripheral { get; set; }
}

public class PeripheralInfo
{
    public string SystemId { get; set; }
    public string ManufacturerName { get; set; }
    public string ModelNumber { get; set; }
    public string SerialNumber { get; set; }
    public string FirmwareRevision { get; set; }
    public string HardwareRevision { get; set; }
    public string SoftwareRevision { get; set; }
}

public class PeripheralScanFilterOptions
{
    public string Param { get; set; }
    public string[] SerialNumbers { get; set; }

}

/// <summary>
/// Carries serial number and firmware revision from before and after a reboot, plus the reboot flag
/// byte and the did/will-reboot booleans.
/// </summary>
public class RebootEventArgs : AdapterEventArgs
{
    public RebootEventArgs() : base() { }
    public string SerialNumberBefore { get; set; }
    public string SerialNumberAfter { get; set; }
    public string FirmwareRevisionBefore { get; set; }
    public string FirmwareRevisionAfter { get; set; }
    public bool DidReboot { get; set; }
    public byte RebootFlag { get; set; }
    public bool WillReboot { get; set; }
}

public class ReportEventArgs : AdapterEventArgs
{
    public ReportEventArgs() : base() { }

    public Models.Reports.Report Report { get; set; }
}

public class ScanEventArgs : AdapterEventArgs
{
    public ScanEventArgs() : base() { }

    public ScanStatus Status { get; set; }
    public Peripheral Peripheral { get; set; }
}

/// <summary>
/// Wraps one SerialPort and turns its incoming byte stream into CRC-checked payloads. It also
/// offers static helpers to encode frames and to check bulk sizes against the configured protocol.
/// </summary>
public class SerialPortAdapterHelper
{
    private readonly ILogger<SerialPortAdapterHelper> logger = Manager.Instance.LoggerFactory.CreateLogger<SerialPortAdapterHelper>();

    /// <summary>
    /// The frame assembler persists between OnDataReceived calls, so a frame split over several
    /// reads is completed on a later call.
    /// </summary>
    private readonly SerialPortBuffer cmd = new SerialPortBuffer();

    /// <summary>
    /// Upper bound on bytes taken from the port in one Read call.
    /// </summary>
    private const int MAX_BUFFER = 65540;

    readonly SerialPort serialPort;
    public SerialPortAdapterHelper(SerialPort serialPort)
    {
        this.serialPort = serialPort;
    }

    /// <summary>
    /// Receives every raw chunk read, before framing and CRC checks.
    /// </summary>
    public ILineMonitor LineMonitor { get; set; }

    /// <summary>
    /// Called with the payload of each frame whose CRC matches; frames with a bad CRC never reach
    /// it.
    /// </summary>
    public Action<byte[]> ProcessBufferAction { get; set; }

    /// <summary>
    /// Reads one batch of available bytes and pushes them byte by byte through the frame assembler,
    /// so a call can complete zero, one or several frames. Any failure is rethrown wrapped in an
    /// Exception whose message is ctx, naming the step that was running.
    /// </summary>
    public void OnDataReceived()
    {
        var buffer = new byte[MAX_BUFFER];
        string ctx = "";
        try
        {
            ctx = "reading from port";
            // Read returns how many bytes were actually read, which may be fewer than the buffer
            // length.
            int size = serialPort.Read(buffer, 0, buffer.Length);

            // chunk is trimmed to exactly the bytes read, so the monitor, the log and the loop
            // never see the unused tail of the buffer.
            var chunk = new byte[size];
            ctx = "blockcopy";
            Buffer.BlockCopy(buffer, 0, chunk, 0, Math.Min(size, MAX_BUFFER));

            LineMonitor?.ReceivedBuffer(chunk);

            logger.LogTrace("<--:{chunk} ({bytes} bytes)", BitConverter.ToString(chunk), size);

            int i = 0;
            while (i < chunk.Length)
            {
                // Bytes arriving before a start marker are dropped inside Add, so the stream
                // resynchronizes on the next 0xAA or 0xAB.
                cmd.Add(chunk[i++]);
                // Checked after every byte so a frame is handled as soon as its last CRC byte
                // arrives; any remaining bytes in the chunk start a new frame.
                if (cmd.Done())
                {
                    //check CRC
                    var calcCrc = cmd.CalculatedCRC16();
                    var expectedCrc = cmd.ExpectedCRC16();
                    if (expectedCrc != calcCrc)
                    {
                        logger.LogWarning("Expected CRC16={expectedCrc}, but got {calcCrc}", expectedCrc,calcCrc);
                    }
                    else
                    {
                        //process data
                        var b = cmd.GetBuffer();
                        logger.LogTrace("Will process buffer...");
                        ProcessBufferAction?.Invoke(b);
                        logger.LogTrace("...done");
                    }

                    // Cleared whether or not the CRC matched, so a corrupt frame is discarded
                    // instead of blocking the next one.
                    cmd.Clear();
                }

                // If the buffer holds more bytes than the declared length plus overhead,
                // everything buffered is dropped.
                if (cmd.Overflowing())
                {
                    logger.LogWarning("Buffer is overflowing.  Will reset.  Count:{c}", cmd.Length());
                    cmd.Clear();
                }
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ctx, ex);
        }
    }

    /// <summary>
    /// Builds a frame from a marker byte, the payload length, the payload and then a CRC16 over
    /// everything before it. The length takes one byte for 0xAA and two bytes in BitConverter order
    /// for 0xAB. Example with 0xAA and payload 01 02 03: AA 03 01 02 03 plus two CRC bytes, 7 bytes
    /// total, CRC over the first 5. With 0xAB the same payload gives AB 03 00 01 02 03 plus CRC, 8
    /// bytes, CRC over the first 6.
    /// </summary>
    public static byte[] EncodeBuffer(byte[] buffer, byte protocol = 0xAA)
    {
        byte[] eBuffer;
        ushort crcInt;
        if(protocol == 0xAA)
        {
            eBuffer = new byte[buffer.Length + SerialPortBuffer.HEADER_LEN_AA];
            eBuffer[0] = 0xAA;
            // The cast keeps only the low 8 bits, so 0xAA payloads have to stay under 256 bytes;
            // ValidateBulk limits bulk payloads to 254.
            eBuffer[1] = (byte)(buffer.Length);
            Buffer.BlockCopy(buffer, 0, eBuffer, 2, buffer.Length);
            crcInt = CRC16Utils.CRC16(eBuffer, 2 + buffer.Length);
        }
        else if(protocol == 0xAB)
        {
            eBuffer = new byte[buffer.Length + SerialPortBuffer.HEADER_LEN_AB];
            eBuffer[0] = 0xAB;
            var lenBytes = BitConverter.GetBytes((ushort)buffer.Length);

            eBuffer[1] = lenBytes[0]; //low
            eBuffer[2] = lenBytes[1]; //high
            Buffer.BlockCopy(buffer, 0, eBuffer, 3, buffer.Length);
            crcInt = CRC16Utils.CRC16(eBuffer, 3 + buffer.Length);
        }
        else
        {
            throw new Exception($"Unknown protocol: {protocol}");
        }

        // GetBytes uses host byte order, the same order ExpectedCRC16 reads back with
        // BitConverter.ToUInt16; the two bytes fill the last slots reserved by the header-length
        // constant.
        var crcBytes = BitConverter.GetBytes(crcInt);
        Buffer.BlockCopy(crcBytes, 0, eBuffer, eBuffer.Length - 2, 2);

        return eBuffer;
    }

    /// <summary>
    /// Checks whether a bulk layout fits in one frame of the configured protocol, returning the
    /// problem as an exception object instead of throwing, or null if it fits. Each bulk costs its
    /// body size plus 2. Example: body 18 with 10 bulks gives 20*10=200, allowed under 0xAA; 13
    /// bulks give 260, rejected.
    /// </summary>
    public static Exception ValidateBulk(int bulkBodySize, int bulksPerBuffer)
    {
        var options = Manager.Instance.GetService<ISerialPortAdapterOptions>();

        //payload(add 2 for len)*(How many bulks)
        int totalPaylod = (bulkBodySize + 2) * bulksPerBuffer;

        if (options.Protocol == 0xAA && totalPaylod > 0xFF - 1)
        {
            return new ArgumentException("SerialPortProtocol AA cannot have packages longer than 254 bytes");
        }

        if (options.Protocol == 0xAB && totalPaylod > 0xFFFF - 1)
        {
            return new ArgumentException("SerialPortProtocol AB cannot have packages longer than 65535 bytes");
        }

        if (options.Protocol != 0xAB && options.Protocol != 0xAA)
        {
            return new ArgumentException($"Unknown protocol: {options.Protocol}");
        }

        return null;
    }
}

/// <summary>
/// Accumulates the bytes of one incoming frame and answers questions about it. The layout is marker
/// (0xAA or 0xAB), length (1 byte for AA, 2 for AB), payload, then 2 CRC bytes.
/// </summary>
public class SerialPortBuffer
{
    /// <summary>
    /// These count all framing overhead including the 2 CRC bytes: 0xAA has marker + 1 length byte
    /// + 2 CRC = 4, and 0xAB has marker + 2 length bytes + 2 CRC = 5.
    /// </summary>
    public const int HEADER_LEN_AA = 4;
    public const int HEADER_LEN_AB = 5;

    private readonly ILogger<SerialPortBuffer> logger = Manager.Instance.LoggerFactory.CreateLogger<SerialPortBuffer>();

    private readonly List<byte> cmd = [];

    /// <summary>
    /// Clear internal buffer
    /// </summary>
    public void Clear()
    {
        cmd.Clear();
    }

    /// <summary>
    /// Adds a byte to internal buffer
    /// </summary>
    /// <param name="b">Input to add to the internal buffer</param>
    public void Add(byte b)
    {
        // An empty buffer only accepts a start marker; anything else is logged and discarded,
        // which skips noise until the next frame start.
        if (cmd.Count == 0 )
        {
            if (b != 0xAA && b != 0xAB)
            {
                logger.LogWarning($"Expected 0xAA or 0xAB{b:X}");
            }
            else
            {
                cmd.Add(b);
            }
        }
        else
        {
            cmd.Add(b);
        }
    }

    public int Length()
    {
        return cmd.Count;
    }

    /// <summary>
    /// Give back the total data length => total buffer - header - crc16
    /// </summary>
    /// <returns>-1 if header isn't found in internal buffer</returns>
    public int DataLength()
    {
        if (cmd.Count <= 0)
        {
            return -1;
        }

        // Count minus framing overhead, so it is negative early in reception: an AA buffer holding
        // 2 bytes gives -2.
        return (cmd.Count - (cmd[0] == 0xAA ?  HEADER_LEN_AA : HEADER_LEN_AB));
    }

    /// <summary>
    /// Gets the expected data length from header
    /// </summary>
    /// <returns>-1 if header and length isn't found in internal buffer</returns>
    public int ExpectedDataLength()
    {
        // The AA length byte sits at index 1 but is read only once at least 3 bytes are present;
        // AB reads a 2-byte value at index 1 once at least 4 bytes are present.
        if (cmd.Count > 2 && cmd[0] == 0xAA)
        {
            return cmd[1];
        }

        if(cmd.Count > 3 && cmd[0] == 0xAB)
        {
            // Example on a little-endian host: AB 2C 01 gives 0x012C = 300 payload bytes.
            return BitConverter.ToUInt16(cmd.ToArray(), 1);
        }

        return -1;
    }

    /// <summary>
    /// Indicates if we know the expected data length and we have all the data needed to decode
    /// </summary>
    public bool Done()
    {
        if (cmd.Count >= SerialPortBuffer.HEADER_LEN_AA && cmd[0] == 0xAA)
        {
            // Example: AA 03 followed by 3 payload bytes and 2 CRC bytes is 7 bytes; 7 - 4 = 3
            // matches the length byte, so the frame is complete. A zero-length AA frame completes
            // at 4 bytes.
            return ExpectedDataLength() == cmd.Count - SerialPortBuffer.HEADER_LEN_AA;
        }

        if (cmd.Count >= SerialPortBuffer.HEADER_LEN_AB && cmd[0] == 0xAB)
        {
            return ExpectedDataLength() == cmd.Count - SerialPortBuffer.HEADER_LEN_AB;
        }

        return false;
    }

    /// <summary>
    /// Use the internal data and calculate CRC16 
    /// </summary>
    /// <returns>-1 if internal buffer does not have any data</returns>
    public int CalculatedCRC16()
    {
        var headerLen = cmd[0] switch
        {
            0xAA => HEADER_LEN_AA,
            _ => HEADER_LEN_AB
        };

        if (cmd.Count < headerLen)
        {
            return -1;
        }

        // The CRC covers marker, length and payload, that is every byte except the trailing two
        // received CRC bytes, matching what EncodeBuffer hashed.
        return CRC16Utils.CRC16(new Span<byte>(cmd.ToArray()), cmd.Count - 2); //last 2 are the received CRC
    }


    /// <summary>
    /// Gets the CRC16 from the internal buffer
    /// </summary>
    /// <returns>-1 if not enoug data in internal buffer</returns>
    public int ExpectedCRC16()
    {
        var headerLen = cmd[0] switch
        {
            0xAA => HEADER_LEN_AA, 
            _ => HEADER_LEN_AB
        };

        if (cmd.Count < headerLen)
        {
            return -1;
        }

        // Reads the last two bytes in host byte order, the order EncodeBuffer wrote them.
        return BitConverter.ToUInt16(cmd.ToArray(), cmd.Count - 2);
    }

    /// <summary>
    /// Gets the data buffer (full buffer except for header, length and crc16)
    /// </summary>
    public byte[] GetBuffer()
    {
        var bytesCopy = new List<byte>(cmd);

        // This offset excludes the CRC: the payload starts at index 2 for AA and 3 for AB, and
        // ExpectedDataLength bytes are taken from a copy. Call it only after Done, or GetRange can
        // reach past the end.
        var headerLen = cmd[0] switch
        {
            0xAA => 2,
            _ => 3
        };

        return bytesCopy.GetRange(headerLen, ExpectedDataLength()).ToArray();
    }

    /// <summary>
    /// True only once a length is known and more bytes sit in payload positions than that length.
    /// Example: AA 03 with 8 bytes held gives 8 - 4 = 4 &gt; 3. A declared length of 0 never counts
    /// as overflowing.
    /// </summary>
    internal bool Overflowing()
    {
        var dataLength = DataLength();
        var expectedDataLength = ExpectedDataLength();
        return (expectedDataLength > 0) && (dataLength > expectedDataLength);
    }
}

public class SetVariableEventArgs : GetVariableEventArgs
{
    public bool Confirmed { get; set; }
    public SetVariableEventArgs() : base() {}
}

public class TcpAdapter
{
    public TcpAdapter() 
    { 
    }
}

/// <summary>
/// Collects the bytes of one multi-part transfer plus the ids and sizes parsed from its header,
/// with the byte list and State guarded by lock_.
/// </summary>
public class ThreadSafeBulk
{
    private readonly ILogger<ThreadSafeBulk> logger = Manager.Instance.LoggerFactory.CreateLogger<ThreadSafeBulk>();

    public enum BulkState
    {
        None,
        Processing,
        Processed
    }

    /// <summary>
    /// Static, so one lock is shared by every ThreadSafeBulk instance; operations on different
    /// bulks also wait on each other.
    /// </summary>
    static readonly Lock lock_ = new();
    private BulkState state = BulkState.None;

    public BulkState State
    {
        get
        {
            lock (lock_)
            {
                return state;
            }
        }
        set
        {
            lock (lock_)
            {
                state = value;
            }
        }
    }

    /// <summary>
    /// Starts a new transfer: it clears collected bytes and reads send id, transmit id and a 4-byte
    /// expected size (host byte order) from idx. It then marks the state Processing and returns the
    /// index just past what it consumed. An optional body-size byte follows unless the buffer ends
    /// there, that byte is 0 or 193, or isProprio is set; when skipped, BodySize keeps its previous
    /// value (18 on a new instance).
    /// </summary>
    public int SetWithBuffer(byte[] buffer, int idx, bool isProprio)
    {
        lock (lock_)
        {
            bulk.Clear();
            SendId = buffer[idx++];
            TransmitId = buffer[idx++];
            ExpectedSize = BitConverter.ToUInt32(buffer, idx);
            state = BulkState.Processing;
            idx += 4;
            //exception for proprio and 193 headers which do not follow this structure
            if (idx < buffer.Length && buffer[idx] != 0 && buffer[idx] != 193 && !isProprio)
            {
                BodySize = buffer[idx++];
            }
            return idx;
        }
    }

    private readonly List<byte> bulk = [];

    internal byte SendId { get; private set; } = 0;
    internal byte TransmitId { get; private set; } = 0;
    internal byte BodySize { get; private set; } = 18;
    internal uint ExpectedSize { get; private set; } = 0;

    /// <summary>
    /// Copies only the collected bytes; ids, sizes and State stay at their defaults in the copy.
    /// </summary>
    public ThreadSafeBulk Clone()
    {
        var clonedBulk = new ThreadSafeBulk();
        lock (lock_)
        {
            clonedBulk.bulk.AddRange(bulk.GetRange(0, bulk.Count));
            return clonedBulk;
        }
    }

    /// <summary>
    /// Returns 0 with a warning for an empty bulk; otherwise hashes a snapshot of all collected
    /// bytes.
    /// </summary>
    public ushort CRC16()
    {
        lock (lock_)
        {
            if (bulk.Count == 0)
            {
                logger.LogWarning("Asking for CRC for empty bulk!");
                return 0;
            }
            return CRC16Utils.CRC16([.. bulk]);
        }
    }

    public int Count
    {
        get
        {
            lock (lock_)
            {
                return bulk.Count;
            }
        }
    }

    /// <summary>
    /// Enumerates a private copy, so bytes added during enumeration neither appear nor disturb the
    /// loop.
    /// </summary>
    public IEnumerator<byte> GetEnumerator()
    {
        return Clone().bulk.GetEnumerator();
    }

    public void AddRange(byte[] buffer)
    {
        lock (lock_)
        {
            bulk.AddRange(buffer);
        }
    }

    public void Add(byte b)
    {
        lock (lock_)
        {
            bulk.Add(b);
        }
    }

    public byte[] ToArray()
    {
        lock (lock_)
        {
            return bulk.ToArray();
        }
    }
}

/// <summary>
/// Record for one (peripheral, variable id): cached last value, a pending flag in Status, and two
/// callback styles. Action&lt;Variable&gt; callbacks go in singlesQueue and subscriptionList,
/// EventHandler callbacks in singles and subscriptions. The singles kinds fire once, and the
/// subscription kinds fire for every processed value.
/// </summary>
public class VariableInfo
{
    /// <summary>
    /// Bit flag within Status; SetIsPending sets it and processing a value clears it.
    /// </summary>
    public const int GET_IS_PENDING = 0x1;
    public const int NONE = 0x0;

    public VariableInfo(Peripheral peripheral, long variableId)
    {
        Peripheral = peripheral;
        VariableId = variableId;
        singlesQueue = [];
        subscriptionList = [];
        subscriptions = [];
        singles = [];
    }

    public Peripheral Peripheral { get; set; }
    public int Status { get; set; }
    public long VariableId { get; internal set; }
    public Variable LastValue { get; internal set; }

    //Support multiple subscriptions
    //Used to get a single response by skipping the response of all THESE
    public Queue<Action<Variable>> singlesQueue { get; }

    public List<Action<Variable>> subscriptionList { get; }

    internal List<EventHandler<GetVariableEventArgs>> subscriptions;
    internal List<EventHandler<GetVariableEventArgs>> singles;

    public (string,long) Key => MakeKey(Peripheral, VariableId);

    /// <summary>
    /// A null peripheral yields a null Id in the key, so such entries with the same variable id
    /// share one record.
    /// </summary>
    public static (string, long) MakeKey(Peripheral peripheral, long variableId) => (peripheral?.Id,variableId);
}

/// <summary>
/// Registry of VariableInfo records keyed by MakeKey. Registration takes the dictionary lock to
/// find or create a record, then the record's own lock to change its callbacks.
/// </summary>
public class VariableHandler
{
    private readonly ILogger<VariableHandler> logger;

    private Dictionary<(string, long), VariableInfo> variableInfos = [];

    public VariableHandler()
    {
        logger = Manager.Instance.LoggerFactory.CreateLogger<VariableHandler>();
    }

    public Variable GetLastValue(Peripheral peripheral, long vid)
    {
        if (variableInfos.TryGetValue(VariableInfo.MakeKey(peripheral, vid), out VariableInfo variableInfo))
        {
            return variableInfo.LastValue;
        }
        return null;
    }

    /// <summary>
    /// Keys by the variable's own VariableTypeId and creates the record if missing; no callbacks
    /// are invoked.
    /// </summary>
    public void SetLastValue(Peripheral peripheral, Variable variable)
    {
        var key = VariableInfo.MakeKey(peripheral, variable.VariableTypeId);

        if(variableInfos.TryGetValue(key, out VariableInfo variableInfo))
        {
            variableInfo.LastValue = variable;
        }
        else
        {
            variableInfos[key] = new VariableInfo(peripheral, variable.VariableTypeId)
            {
                LastValue = variable
            };
        }
    }

    /// <summary>
    /// Replaces the dictionary instead of emptying it, dropping every record together with its
    /// callbacks and pending flags.
    /// </summary>
    public void Clear()
    {
        lock (variableInfos)
        {
            variableInfos = [];
        }
    }

    public long Count => variableInfos.Count;

    public List<Variable> CurrentVariables(Peripheral peripheral)
    {
        return CurrentVariables(peripheral.Id);
    }

    /// <summary>
    /// Returns copies of cached values for one peripheral, sorted by variable type name. Values
    /// whose VariableType is null are logged and left out, so the sort by Name never meets null. A
    /// null peripheralId matches records stored with a null peripheral.
    /// </summary>
    public List<Variable> CurrentVariables(string peripheralId)
    {
        List<Variable> ret = [];

        foreach(var variableInfo in variableInfos.Values)
        {
            if(variableInfo.LastValue != null && variableInfo.Peripheral?.Id == peripheralId)
            {
                if (variableInfo.LastValue.VariableType == null)
                {
                    logger.LogError("Unknown variable type: {vid}", variableInfo.LastValue.VariableTypeId);
                    continue;
                }
                Variable v = new Variable(variableInfo.LastValue);
                ret.Add(v);
            }
        }

        return [.. ret.OrderBy(v => v.VariableType.Name)];
    }

    /// <summary>
    /// Finds or creates the record, then registers eventHandler under the record's lock:
    /// subscribe=true keeps it for every value, false queues it to run once on the next value. A
    /// null handler only ensures the record exists. LastValue is overwritten afterwards even when
    /// lastValue is null, so omitting it clears the cached value.
    /// </summary>
    public void Add(Peripheral peripheral, long variableId, bool subscribe, Action<Variable> eventHandler, Variable lastValue = null)
    {
        (string peripheralId, long vid) key = VariableInfo.MakeKey(peripheral, variableId);

        VariableInfo variableInfo;
        lock (variableInfos)
        {
            if (!variableInfos.TryGetValue(key, out variableInfo))
            {
                variableInfo = new VariableInfo(peripheral, variableId);
                variableInfos.Add(key, variableInfo);
            }
        }

        lock (variableInfo) //prevent responses happening in the middle of registering action
        {
            if (eventHandler != null)
            {
                if (subscribe)
                {
                    variableInfo.subscriptionList.Add(eventHandler);
                }
                else
                {
                    variableInfo.singlesQueue.Enqueue(eventHandler);
                }
            }
        }

        variableInfo.LastValue = lastValue;
    }

    /// <summary>
    /// Works like the Action overload but stores EventHandler callbacks in singles or
    /// subscriptions. The type name is looked up only for log messages, and LastValue is set inside
    /// the record lock.
    /// </summary>
    public void Add(Peripheral peripheral, long variableId, bool subscribe, EventHandler<GetVariableEventArgs> handler, Variable lastValue = null)
    {
        var key = VariableInfo.MakeKey(peripheral, variableId);

        var vn = VariableTypes.ById(variableId)?.Name ?? "Unknown(" + variableId + ")";

        logger.LogTrace("Adding handler for {h}", vn);
        logger.LogTrace("Locking");

        VariableInfo variableInfo;
        lock (variableInfos)
        {
            logger.LogTrace("Locked");

            if (!variableInfos.TryGetValue(key, out variableInfo))
            {
                logger.LogTrace("New vi for {vn}", vn);
                variableInfo = new VariableInfo(peripheral, variableId);
                variableInfos.Add(key, variableInfo);
            }
        }

        logger.LogTrace("Locking vi for {vn}", vn);

        lock (variableInfo) //prevent responses happening in the middle of registering action
        {
            logger.LogTrace("Locked vi for {vn}",vn);
            if (handler != null)
            {
                if (subscribe)
                {
                    variableInfo.subscriptions.Add(handler);
                }
                else
                {
                    variableInfo.singles.Add(handler);
                }
            }

            variableInfo.LastValue = lastValue;
            if (lastValue != null && lastValue.VariableType == null)
            {
                logger.LogDebug("variableType==NULL!");
            }
        }
    }

    /// <summary>
    /// Has no effect when no record exists yet for this key.
    /// </summary>
    public void SetIsPending(Peripheral peripheral, long variableId)
    {
        if(variableInfos.TryGetValue(VariableInfo.MakeKey(peripheral, variableId), out VariableInfo variableInfo))
        {
            lock(variableInfo)
            {
                variableInfo.Status |= VariableInfo.GET_IS_PENDING;
            }
        }
    }

    /// <summary>
    /// Check internal state to see if it's waiting for response
    /// </summary>
    internal bool GetIsPending(Peripheral peripheral, long variableId)
    {
        return variableInfos.TryGetValue(VariableInfo.MakeKey(peripheral, variableId), out VariableInfo variableInfo) && (variableInfo.Status & VariableInfo.GET_IS_PENDING) > 0;
    }

    /// <summary>
    /// For an existing record this calls no handler and leaves LastValue alone; it only clears the
    /// pending flag, and only when an Action-style callback is registered. An unknown key creates a
    /// record holding the received value.
    /// </summary>
    public void Process(Peripheral peripheral, GetVariableEventArgs gvea)
    {
        var key = VariableInfo.MakeKey(peripheral, gvea.Variable.VariableTypeId);

        if (!variableInfos.TryGetValue(key, out VariableInfo variableInfo))
        {
            logger.LogTrace("No handler registered, will ignore but");
            Add(peripheral, gvea.Variable.VariableTypeId, false, (Action<Variable>)null, gvea.Variable);
            return;
        }

        //are there events registered for this variable?
        if (variableInfo.singlesQueue.Count == 0 && variableInfo.subscriptionList.Count == 0)
        {
            return;
        }

        lock (variableInfo)
        {
            variableInfo.Status &= ~VariableInfo.GET_IS_PENDING;
        }
    }

    /// <summary>
    /// Delivers a received value. An unknown key creates a record caching the value and stops. A
    /// known record with no callbacks is left untouched, and LastValue of an existing record is not
    /// updated here. Otherwise, under the record lock, the pending flag is cleared and callbacks
    /// run in this order: one-shot Actions, subscribed Actions, one-shot EventHandlers, subscribed
    /// EventHandlers.
    /// </summary>
    public void Process(Peripheral peripheral, Variable variable)
    {
        var key = VariableInfo.MakeKey(peripheral, variable.VariableTypeId);

        if (!variableInfos.TryGetValue(key, out VariableInfo variableInfo))
        {
            logger.LogTrace("No handler registered, will ignore but");
            Add(peripheral, variable.VariableTypeId, false, (Action<Variable>)null, variable);
            return;
        }

        //are there events registered for this variable?
        if (variableInfo.singlesQueue.Count == 0 && variableInfo.subscriptionList.Count == 0 && variableInfo.singles.Count == 0 && variableInfo.subscriptions.Count == 0)
        {
            //no subscription, no singles, so no need to continue
            return;
        }

        lock (variableInfo)
        {
            variableInfo.Status &= ~VariableInfo.GET_IS_PENDING;

            // Each one-shot action is dequeued before it runs, so it fires at most once.
            while (variableInfo.singlesQueue.TryDequeue(out Action<Variable> a))
            {
                a(variable);
            }

            foreach (var a in variableInfo.subscriptionList)
            {
                a(variable);
            }

            var args = new GetVariableEventArgs { Variable = variable };
            // The one-shot list is copied and cleared before invoking. A handler registered during
            // these callbacks, on the same thread through the reentrant lock, therefore waits for
            // the next value instead of being cleared.
            var singles = variableInfo.singles.ToArray();
            variableInfo.singles.Clear();
            foreach (var h in singles)
            {
                h(this, args);
            }

            // Iterating a copy lets a handler add or remove subscriptions without breaking the
            // loop.
            foreach (var h in variableInfo.subscriptions.ToArray())
            {
                h(this, args);
            }
        }
    }
}
