/*
 * Device info orchestration dependency error that wraps an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions
{
    public class DeviceInfoOrchestrationDependencyException : Xeption
    {
        public DeviceInfoOrchestrationDependencyException(Xeption innerException)
            : base("Device info dependency error occurred", innerException)
        { }
    }
}
