/*
 * Wraps any raw Exception from cloud API orchestration in a Xeption with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions
{
    public class FailedCloudApiOrchestrationServiceException : Xeption
    {
        public FailedCloudApiOrchestrationServiceException(Exception innerException)
            : base("Failed cloud api service error occurred", innerException)
        { }
    }
}
