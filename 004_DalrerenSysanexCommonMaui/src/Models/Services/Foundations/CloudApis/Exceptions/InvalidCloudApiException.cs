/*
 * Reports an invalid cloud api, and both constructors share one message, with the second also
 * attaching an inner Xeption.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class InvalidCloudApiException : Xeption
{
    public InvalidCloudApiException()
        : base(message: "Invalid cloud api error occurred")
    { }

    public InvalidCloudApiException(Xeption innerException)
        : base(message: "Invalid cloud api error occurred", innerException)
    { }
}
