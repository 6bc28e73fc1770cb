/*
 * Invalid cloud authentication error raised either alone or around an Xeption cause; both
 * constructors share one message.
 */
using Xeptions;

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
