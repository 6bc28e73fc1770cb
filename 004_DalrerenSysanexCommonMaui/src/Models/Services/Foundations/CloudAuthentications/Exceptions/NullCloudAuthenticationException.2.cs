/*
 * Null cloud authentication error with a default message, or a message the caller supplies through
 * the second constructor.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class NullCloudAuthenticationException : Xeption
{
    public NullCloudAuthenticationException()
        : base(message: "Cloud authentication is null")
    { }

    public NullCloudAuthenticationException(string message)
        : base(message)
    { }
}
