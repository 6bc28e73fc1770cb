/*
 * Cloud authentication orchestration service error around an inner Xeption, with a default message
 * identical to the foundation-level service error or one chosen by the caller.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationOrchestrationServiceException : Xeption
    {
        public CloudAuthenticationOrchestrationServiceException(Xeption innerException)
         : base("Cloud authentication service error occurred", innerException)
        { }
        public CloudAuthenticationOrchestrationServiceException(string message, Xeption innerException)
         : base(message, innerException)
        { }
    }
}
