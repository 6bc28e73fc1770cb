/*
 * Cloud authentication orchestration dependency error around an inner Xeption; its default text
 * matches the foundation-level dependency error, or the caller can pass its own message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationOrchestrationDependencyException : Xeption
    {
        public CloudAuthenticationOrchestrationDependencyException(Xeption innerException)
         : base("Cloud authentication dependency error occurred", innerException)
        { }
        public CloudAuthenticationOrchestrationDependencyException(string message, Xeption innerException)
         : base(message, innerException)
        { }
    }
}
