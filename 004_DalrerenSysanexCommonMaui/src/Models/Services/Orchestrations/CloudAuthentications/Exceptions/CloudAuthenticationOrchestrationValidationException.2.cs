/*
 * Cloud authentication orchestration validation error wrapping an inner Xeption; the default text
 * equals the foundation-level validation error, and a custom message is also accepted.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationOrchestrationValidationException : Xeption
    {
        public CloudAuthenticationOrchestrationValidationException(Xeption innerException)
         : base("Cloud authentication validation error occurred", innerException)
        { }
        public CloudAuthenticationOrchestrationValidationException(string message, Xeption innerException)
         : base(message, innerException)
        { }
    }
}
