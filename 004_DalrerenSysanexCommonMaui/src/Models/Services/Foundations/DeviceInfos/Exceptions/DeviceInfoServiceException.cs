/*
 * Wraps an inner Xeption as a device info service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.DeviceInfos.Exceptions;

public class DeviceInfoServiceException : Xeption
{
    public DeviceInfoServiceException(Xeption innerException)
        : base(message: "Device info service error occurred", innerException)
    { }
}
