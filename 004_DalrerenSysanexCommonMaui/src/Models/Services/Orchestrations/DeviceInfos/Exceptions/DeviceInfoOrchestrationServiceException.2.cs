/*
 * Device info orchestration service error wrapping an inner Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions
{
    public class DeviceInfoOrchestrationServiceException : Xeption
    {
        public DeviceInfoOrchestrationServiceException(Xeption innerException)
            : base("Device info service error occurred", innerException)
        { }
    }
}
