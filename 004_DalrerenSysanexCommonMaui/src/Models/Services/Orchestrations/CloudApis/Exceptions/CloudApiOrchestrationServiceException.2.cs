/*
 * Cloud API orchestration service error wrapping an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions
{
    public class CloudApiOrchestrationServiceException : Xeption
    {
        public CloudApiOrchestrationServiceException(Xeption innerException)
            : base("Cloud api service error occurred", innerException)
        { }
    }
}
