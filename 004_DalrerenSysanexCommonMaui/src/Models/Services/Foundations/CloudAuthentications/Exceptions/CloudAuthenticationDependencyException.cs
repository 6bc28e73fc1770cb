/*
 * Wraps an inner Xeption as a cloud authentication dependency error with a fixed default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class CloudAuthenticationDependencyException : Xeption
{
    public CloudAuthenticationDependencyException(Xeption innerException)
        : base(message: "Cloud authentication dependency error occurred", innerException)
    { }

    /// <summary>
    /// Lets the caller replace the default message while still keeping the inner Xeption.
    /// </summary>
    public CloudAuthenticationDependencyException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
