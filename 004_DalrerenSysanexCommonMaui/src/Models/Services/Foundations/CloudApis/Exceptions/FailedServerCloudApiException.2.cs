/*
 * Failed server cloud api error that keeps an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedServerCloudApiException : Xeption
{
    public FailedServerCloudApiException(Xeption innerException)
        : base(message: "Failed cloud api error occurred", innerException)
    { }
}
