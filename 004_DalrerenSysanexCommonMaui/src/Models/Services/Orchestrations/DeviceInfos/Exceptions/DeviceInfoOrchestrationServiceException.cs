/*
 * Wraps an inner Xeption as an orchestration-level device info service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions;

public class DeviceInfoOrchestrationServiceException : Xeption
{
    public DeviceInfoOrchestrationServiceException(Xeption innerException)
        : base(message: "Device info service error occurred", innerException)
    { }
}
