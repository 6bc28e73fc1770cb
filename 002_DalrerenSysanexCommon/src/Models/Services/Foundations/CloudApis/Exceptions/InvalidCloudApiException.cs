/*
 * Signals an invalid cloud API condition under one fixed message, either on its own or wrapping an
 * inner Xeption that holds the details.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class InvalidCloudApiException : Xeption
{
    public InvalidCloudApiException() : base("Invalid cloud api error occurred")
    {
    }

    public InvalidCloudApiException(Xeption innerException) : base("Invalid cloud api error occurred", innerException)
    {
    }
}
