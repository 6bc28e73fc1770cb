/*
 * Wraps an inner Xeption as an orchestration-level cloud authentication service error with a
 * default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions;

public class CloudAuthenticationOrchestrationServiceException : Xeption
{
    public CloudAuthenticationOrchestrationServiceException(Xeption innerException)
        : base(message: "Cloud authentication service error occurred", innerException)
    { }

    /// <summary>
    /// Lets the caller set its own message while still keeping the inner Xeption.
    /// </summary>
    public CloudAuthenticationOrchestrationServiceException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
