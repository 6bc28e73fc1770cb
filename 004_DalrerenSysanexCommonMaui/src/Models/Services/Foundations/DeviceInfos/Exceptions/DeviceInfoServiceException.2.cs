/*
 * Device info service error that wraps an inner Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.DeviceInfos.Exceptions
{
    public class DeviceInfoServiceException : Xeption
    {
        public DeviceInfoServiceException(Xeption innerException)
            : base("Device info service error occurred", innerException)
        { }
    }
}
