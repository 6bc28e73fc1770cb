/*
 * Event data pairing a peripheral with the raw bytes from its advertisement.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Adapters;

public class PeripheralAdvertisedEventArgs : AdapterEventArgs
{
    public byte[] Data { get; set; }
    public Peripheral Peripheral { get; set; }
}
