/*
 * Wraps an inner Xeption as a cloud api dependency validation error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudApis.Exceptions;

public class CloudApiOrchestrationDependencyValidationException : Xeption
{
    public CloudApiOrchestrationDependencyValidationException(Xeption innerException)
        : base(message: "Cloud api dependency validation error occurred", innerException)
    { }
}
