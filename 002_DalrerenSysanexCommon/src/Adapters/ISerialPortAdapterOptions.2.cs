using System.IO.Ports;
using Dalreren.Sysanex.Common.Adapters.Serializers;

namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// An interface for options required for the creation and communication with a serial port using <see cref="DalrerenSerializer"/>
/// </summary>
public interface ISerialPortAdapterOptions
{
    /// <summary>
    /// These values configure the serial port before any traffic.
    /// </summary>
    int BaudRate { get; }
    int DataBits { get; }
    bool DtrEnable { get; }
    Handshake Handshake { get; }
    bool RtsEnable { get; }
    StopBits StopBits { get; }
    Parity Parity { get; } 
    /// <summary>
    /// Protocol byte used by the serializer when framing data.
    /// </summary>
    byte Protocol { get; }
}
