/*
 * Wraps any Exception, not only an Xeption, as a cloud authentication service error, with either
 * the default message or one the caller supplies.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class CloudAuthenticationServiceException : Xeption
{
    public CloudAuthenticationServiceException(Exception innerException)
        : base(message: "Cloud authentication service error occurred", innerException)
    { }

    public CloudAuthenticationServiceException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
