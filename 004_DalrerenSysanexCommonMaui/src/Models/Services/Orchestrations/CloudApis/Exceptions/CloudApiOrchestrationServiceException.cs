/*
 * Wraps an inner Xeption as an orchestration-level cloud api service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions;

public class CloudApiOrchestrationServiceException : Xeption
{
    public CloudApiOrchestrationServiceException(Xeption innerException)
        : base(message: "Cloud api service error occurred", innerException)
    { }
}
