/*
 * Wraps an inner Xeption as a failed server error with a fixed cloud api message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedServerCloudApiException : Xeption
{
    public FailedServerCloudApiException(Xeption innerException)
        : base(message: "Failed cloud api error occurred", innerException)
    { }
}
