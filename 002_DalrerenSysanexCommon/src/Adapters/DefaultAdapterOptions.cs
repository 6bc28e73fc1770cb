/*
 * Fixed default settings for peripheral adapters. A record describes one bulk upload and its
 * pacing defaults. The general options leave both bulk-error ignore flags false, because the
 * get-only properties are never assigned. The serial options use 9600 baud, 8 data bits, no
 * parity, one stop bit and no handshake.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;

namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// Only the file name and bulk type are required. With BulkContents left null, any caller that
/// needs the bytes has to obtain them some other way.
/// </summary>
public record BulkUploadInfo(string BulkFile, ushort BulkType, byte[] BulkContents = null,
    int BufferPostDelay = 100, int BulksPerBuffer = 20, byte BulkBodySize = 18);

public class DefaultAdapterOptions : IPeripheralAdapterOptions
{
    public bool IgnoreBulkSizeMismatch { get; }
    public bool IgnoreBulkCrcError { get; }
}

public class DefaultSerialPortAdapterOptions : ISerialPortAdapterOptions
{
    public int BaudRate => 9600;
    public int DataBits => 8;
    public bool DtrEnable => false;
    public System.IO.Ports.Handshake Handshake => System.IO.Ports.Handshake.None;

    public bool RtsEnable => false;

    public System.IO.Ports.StopBits StopBits => System.IO.Ports.StopBits.One;
    public System.IO.Ports.Parity Parity => System.IO.Ports.Parity.None;
    public byte Protocol => 0xAA;
}
