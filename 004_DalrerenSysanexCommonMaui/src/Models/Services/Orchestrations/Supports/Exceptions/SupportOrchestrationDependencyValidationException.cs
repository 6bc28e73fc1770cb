/*
 * Wraps an inner Xeption as a support dependency validation error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions;

public class SupportOrchestrationDependencyValidationException : Xeption
{
    public SupportOrchestrationDependencyValidationException(Xeption innerException)
        : base(message: "Support dependency validation error occurred", innerException)
    { }
}
