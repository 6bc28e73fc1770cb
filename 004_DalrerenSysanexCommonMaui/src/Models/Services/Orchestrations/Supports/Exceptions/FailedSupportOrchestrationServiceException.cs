/*
 * Wraps any Exception as a failed support service error at the orchestration layer.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.Supports.Exceptions;

public class FailedSupportOrchestrationServiceException : Xeption
{
    public FailedSupportOrchestrationServiceException(Exception innerException)
        : base(message: "Failed support service error occurred", innerException)
    { }
}
