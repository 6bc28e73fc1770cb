/*
 * Event data carrying a raw message byte array, a long system event code and the peripheral it
 * concerns.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Adapters;

public class DevicePacketEventArgs : AdapterEventArgs
{
    public long SystemEvent { get; set; }
    public byte[] Message { get; set; }
    public Peripheral Peripheral { get; set; }
}
