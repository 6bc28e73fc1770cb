/*
 * Wraps an inner Xeption as an orchestration-level support dependency error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions;

public class SupportOrchestrationDependencyException : Xeption
{
    public SupportOrchestrationDependencyException(Xeption innerException)
        : base(message: "Support dependency error occurred", innerException)
    { }
}
