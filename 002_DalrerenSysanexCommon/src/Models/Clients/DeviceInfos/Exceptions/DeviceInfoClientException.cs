/*
 * Wraps an inner Xeption under a fixed device-info-client error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.DeviceInfos.Exceptions;

public class DeviceInfoClientException : Xeption
{
    public DeviceInfoClientException(Xeption innerException)
        : base(message: "Device info client error occurred", innerException)
    { }
}
