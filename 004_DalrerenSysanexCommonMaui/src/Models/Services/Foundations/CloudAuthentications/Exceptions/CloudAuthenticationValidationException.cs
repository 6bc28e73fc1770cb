/*
 * Wraps an inner Xeption as a cloud authentication validation error with a default message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class CloudAuthenticationValidationException : Xeption
{
    public CloudAuthenticationValidationException(Xeption innerException)
        : base(message: "Cloud authentication validation error occurred", innerException)
    { }

    /// <summary>
    /// Does the same wrapping, but the caller supplies the message text in place of the default.
    /// </summary>
    public CloudAuthenticationValidationException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
