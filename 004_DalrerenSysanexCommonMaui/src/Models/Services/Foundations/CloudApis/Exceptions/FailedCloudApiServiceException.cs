/*
 * Wraps any Exception as a failed cloud api service error, keeping it as the inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedCloudApiServiceException : Xeption
{
    public FailedCloudApiServiceException(Exception innerException)
        : base(message: "Failed cloud api service error occurred", innerException)
    { }
}
