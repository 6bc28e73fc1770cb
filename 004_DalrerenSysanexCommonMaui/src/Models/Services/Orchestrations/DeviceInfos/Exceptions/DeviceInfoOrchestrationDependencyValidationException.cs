/*
 * Wraps an inner Xeption as a device info dependency validation error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions;

public class DeviceInfoOrchestrationDependencyValidationException : Xeption
{
    public DeviceInfoOrchestrationDependencyValidationException(Xeption innerException)
        : base(message: "Device info dependency validation error occurred", innerException)
    { }
}
