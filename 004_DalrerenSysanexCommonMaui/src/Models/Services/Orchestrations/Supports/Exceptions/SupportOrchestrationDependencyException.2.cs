/*
 * Support orchestration dependency error that wraps an inner Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions
{
    public class SupportOrchestrationDependencyException : Xeption
    {
        public SupportOrchestrationDependencyException(Xeption innerException)
            : base("Support dependency error occurred", innerException)
        { }
    }
}
