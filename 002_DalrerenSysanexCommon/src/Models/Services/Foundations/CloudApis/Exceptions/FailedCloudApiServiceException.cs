/*
 * Wraps any caught exception, not just an Xeption, under a fixed failed cloud API service message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class FailedCloudApiServiceException : Xeption
{
    public FailedCloudApiServiceException(Exception innerException) : base("Failed cloud api service error occurred", innerException)
    {
    }
}
