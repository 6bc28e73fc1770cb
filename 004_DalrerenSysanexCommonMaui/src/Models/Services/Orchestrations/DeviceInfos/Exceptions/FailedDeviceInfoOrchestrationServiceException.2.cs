/*
 * Wraps any raw Exception from device info orchestration; its fixed text equals the
 * foundation-level failure's.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions
{
    public class FailedDeviceInfoOrchestrationServiceException : Xeption
    {
        public FailedDeviceInfoOrchestrationServiceException(Exception innerException)
            : base("Failed device info service error occurred", innerException)
        { }
    }
}
