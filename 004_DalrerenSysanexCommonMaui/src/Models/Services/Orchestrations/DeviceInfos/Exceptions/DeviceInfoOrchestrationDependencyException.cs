/*
 * Wraps an inner Xeption as a device info dependency error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions;

public class DeviceInfoOrchestrationDependencyException : Xeption
{
    public DeviceInfoOrchestrationDependencyException(Xeption innerException)
        : base(message: "Device info dependency error occurred", innerException)
    { }
}
