/*
 * Wraps an inner Xeption as an orchestration-level cloud authentication validation error with a
 * default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Orchestrations.CloudAuthentications.Exceptions;

public class CloudAuthenticationOrchestrationValidationException : Xeption
{
    public CloudAuthenticationOrchestrationValidationException(Xeption innerException)
        : base(message: "Cloud authentication validation error occurred", innerException)
    { }

    /// <summary>
    /// Overload that takes the caller's message text instead of the default one.
    /// </summary>
    public CloudAuthenticationOrchestrationValidationException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
