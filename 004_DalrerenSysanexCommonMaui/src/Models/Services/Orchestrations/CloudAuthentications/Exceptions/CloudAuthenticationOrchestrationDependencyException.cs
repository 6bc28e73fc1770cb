/*
 * Wraps an inner Xeption as an orchestration-level cloud authentication dependency error with a
 * default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions;

public class CloudAuthenticationOrchestrationDependencyException : Xeption
{
    public CloudAuthenticationOrchestrationDependencyException(Xeption innerException)
        : base(message: "Cloud authentication dependency error occurred", innerException)
    { }

    /// <summary>
    /// Overload that uses a message supplied by the caller in place of the default text.
    /// </summary>
    public CloudAuthenticationOrchestrationDependencyException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
