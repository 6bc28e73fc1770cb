/*
 * Failed server cloud authentication error wrapping an Xeption, under either a fixed message or
 * one chosen by the caller.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class FailedServerCloudAuthenticationException : Xeption
{
    public FailedServerCloudAuthenticationException(Xeption innerException)
        : base(message: "Failed cloud authentication error occurred", innerException)
    { }

    public FailedServerCloudAuthenticationException(string message, Xeption innerException)
        : base(message, innerException)
    { }
}
