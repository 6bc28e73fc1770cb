/*
 * Device info orchestration dependency validation error; it wraps an inner Xeption and always
 * carries one message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.DeviceInfos.Exceptions
{
    public class DeviceInfoOrchestrationDependencyValidationException : Xeption
    {
        public DeviceInfoOrchestrationDependencyValidationException(Xeption innerException)
            : base("Device info dependency validation error occurred", innerException)
        { }
    }
}
