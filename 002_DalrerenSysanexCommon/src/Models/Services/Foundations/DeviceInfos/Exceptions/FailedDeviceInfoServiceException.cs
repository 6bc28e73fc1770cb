/*
 * Wraps any exception, not only an Xeption, from device info code under a fixed failure message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.DeviceInfos.Exceptions;

public class FailedDeviceInfoServiceException : Xeption
{
    public FailedDeviceInfoServiceException(Exception innerException) : base("Failed device info service error occurred", innerException)
    {
    }
}
