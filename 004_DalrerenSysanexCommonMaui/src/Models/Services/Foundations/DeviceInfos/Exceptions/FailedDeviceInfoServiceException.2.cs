/*
 * Wraps any raw Exception from device info handling in a Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.DeviceInfos.Exceptions
{
    public class FailedDeviceInfoServiceException : Xeption
    {
        public FailedDeviceInfoServiceException(Exception innerException)
            : base("Failed device info service error occurred", innerException)
        { }
    }
}
