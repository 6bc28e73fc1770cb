/*
 * Wraps any Exception, not just an Xeption, as a cloud api service error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiServiceException : Xeption
{
    public CloudApiServiceException(Exception innerException)
        : base(message: "Cloud api service error occurred", innerException)
    { }
}
