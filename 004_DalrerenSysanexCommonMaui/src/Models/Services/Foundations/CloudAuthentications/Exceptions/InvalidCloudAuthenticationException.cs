/*
 * Reports an invalid cloud authentication under one fixed message, either alone or with an inner
 * Xeption, which only the second constructor attaches.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class InvalidCloudAuthenticationException : Xeption
{
    public InvalidCloudAuthenticationException()
        : base(message: "Invalid cloud authentication error occurred")
    { }

    public InvalidCloudAuthenticationException(Xeption innerException)
        : base(message: "Invalid cloud authentication error occurred", innerException)
    { }
}
