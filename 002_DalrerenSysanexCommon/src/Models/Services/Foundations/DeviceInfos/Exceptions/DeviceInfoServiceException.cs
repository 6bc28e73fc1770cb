/*
 * Wraps an Xeption raised by device info service code under one fixed service-error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.DeviceInfos.Exceptions;

public class DeviceInfoServiceException : Xeption
{
    public DeviceInfoServiceException(Xeption innerException) : base("Device info service error occurred", innerException)
    {
    }
}
