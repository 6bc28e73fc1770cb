/*
 * Wraps an inner Xeption as a failed server error for cloud authentication with a default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class FailedServerCloudAuthenticationException : Xeption
{
    public FailedServerCloudAuthenticationException(Xeption innerException)
        : base(message: "Failed cloud authentication error occurred", innerException)
    { }

    /// <summary>
    /// Overload that replaces the default message with the caller's text and keeps the inner
    /// Xeption.
    /// </summary>
    public FailedServerCloudAuthenticationException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
