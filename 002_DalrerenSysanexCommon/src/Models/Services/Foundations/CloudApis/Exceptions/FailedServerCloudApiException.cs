/*
 * Wraps an Xeption under a fixed failed cloud API message; unlike the service wrappers, it does
 * not accept plain exceptions.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedServerCloudApiException : Xeption
{
    public FailedServerCloudApiException(Xeption innerException) : base("Failed cloud api error occurred", innerException)
    {
    }
}
