/*
 * Wraps an inner Xeption as a cloud api dependency error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions;

public class CloudApiOrchestrationDependencyException : Xeption
{
    public CloudApiOrchestrationDependencyException(Xeption innerException)
        : base(message: "Cloud api dependency error occurred", innerException)
    { }
}
