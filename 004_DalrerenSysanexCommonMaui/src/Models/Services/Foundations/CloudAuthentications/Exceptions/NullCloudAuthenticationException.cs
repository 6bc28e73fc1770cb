/*
 * Reports a null cloud authentication, using the default message unless the caller passes its own.
 */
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
