/*
 * Device info client failure that carries an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.DeviceInfos.Exceptions;

public class DeviceInfoClientException : Xeption
{
    public DeviceInfoClientException(Xeption innerException)
        : base(message: "Device info client error occurred", innerException)
    { }
}
