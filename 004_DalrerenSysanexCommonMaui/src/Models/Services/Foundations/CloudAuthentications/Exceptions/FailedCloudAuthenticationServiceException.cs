/*
 * Wraps any Exception as a failed cloud authentication service error, so failures from outside the
 * Xeption hierarchy can be carried, and a second constructor takes a custom message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class FailedCloudAuthenticationServiceException : Xeption
{
    public FailedCloudAuthenticationServiceException(Exception innerException)
        : base(message: "Failed cloud authentication service error occurred", innerException)
    { }

    public FailedCloudAuthenticationServiceException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
