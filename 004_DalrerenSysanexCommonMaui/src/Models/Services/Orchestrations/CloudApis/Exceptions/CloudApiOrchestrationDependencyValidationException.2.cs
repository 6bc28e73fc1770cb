/*
 * Cloud API orchestration dependency validation error; it wraps an inner Xeption and always uses
 * one message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions
{
    public class CloudApiOrchestrationDependencyValidationException : Xeption
    {
        public CloudApiOrchestrationDependencyValidationException(Xeption innerException)
            : base("Cloud api dependency validation error occurred", innerException)
        { }
    }
}
