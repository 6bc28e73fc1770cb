/*
 * Scan outcome states; Unknown is zero and so is the default.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public enum ScanStatus
{
    Unknown, PeripheralFound, Timeout, Error, Stopped, Cancelled
}
