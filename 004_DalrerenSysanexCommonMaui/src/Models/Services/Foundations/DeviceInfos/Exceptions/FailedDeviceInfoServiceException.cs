/*
 * Wraps any Exception as a failed device info service error, keeping it as the inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.DeviceInfos.Exceptions;

public class FailedDeviceInfoServiceException : Xeption
{
    public FailedDeviceInfoServiceException(Exception innerException)
        : base(message: "Failed device info service error occurred", innerException)
    { }
}
