/*
 * Wraps a Xeption from device info client calls under a fixed message, keeping the original as
 * inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.DeviceInfos.Exceptions;

public class DeviceInfoClientException : Xeption
{
    public DeviceInfoClientException(Xeption innerException)
        : base(message: "Device info client error occurred", innerException) { }
}
