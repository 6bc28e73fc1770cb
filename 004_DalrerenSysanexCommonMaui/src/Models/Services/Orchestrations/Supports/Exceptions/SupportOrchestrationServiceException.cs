/*
 * Wraps an inner Xeption as an orchestration-level support service error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions;

public class SupportOrchestrationServiceException : Xeption
{
    public SupportOrchestrationServiceException(Xeption innerException)
        : base(message: "Support service error occurred", innerException)
    { }
}
