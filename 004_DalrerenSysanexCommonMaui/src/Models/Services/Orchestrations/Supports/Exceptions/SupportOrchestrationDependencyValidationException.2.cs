/*
 * Support orchestration dependency validation error; it wraps an inner Xeption and always uses one
 * message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions
{
    public class SupportOrchestrationDependencyValidationException : Xeption
    {
        public SupportOrchestrationDependencyValidationException(Xeption innerException)
            : base("Support dependency validation error occurred", innerException)
        { }
    }
}
