/*
 * Wraps any Exception as a failed cloud api service error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions;

public class FailedCloudApiOrchestrationServiceException : Xeption
{
    public FailedCloudApiOrchestrationServiceException(Exception innerException)
        : base(message: "Failed cloud api service error occurred", innerException)
    { }
}
