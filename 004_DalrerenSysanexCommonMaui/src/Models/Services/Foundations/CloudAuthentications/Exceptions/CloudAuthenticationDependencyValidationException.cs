/*
 * Wraps an inner Xeption as a cloud authentication dependency validation error with a fixed
 * message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class CloudAuthenticationDependencyValidationException : Xeption
{
    public CloudAuthenticationDependencyValidationException(Xeption innerException)
        : base(message: "Cloud authentication dependency validation error occurred", innerException)
    { }

    /// <summary>
    /// Overload for callers that need their own message instead of the default text.
    /// </summary>
    public CloudAuthenticationDependencyValidationException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
