/*
 * Wraps any Exception, not only an Xeption, as a failed device info service error at the
 * orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions;

public class FailedDeviceInfoOrchestrationServiceException : Xeption
{
    public FailedDeviceInfoOrchestrationServiceException(Exception innerException)
        : base(message: "Failed device info service error occurred", innerException)
    { }
}
