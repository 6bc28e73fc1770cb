/*
 * Invalid cloud api error raised either alone or around an Xeption cause; both constructors share
 * one message.
 */
using Xeptions;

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
