/*
 * Read-only serial settings typed with System.IO.Ports enums, plus a Protocol byte that SerialPort
 * itself does not define.
 */
using System.IO.Ports;

namespace Dalreren.Sysanex.Common.Adapters;

public interface ISerialPortAdapterOptions
{
    int BaudRate { get; }
    int DataBits { get; }
    bool DtrEnable { get; }
    Handshake Handshake { get; }
    bool RtsEnable { get; }
    StopBits StopBits { get; }
    Parity Parity { get; }
    byte Protocol { get; }
}
