/*
 * Wraps any exception, not only an Xeption, under a fixed cloud API service-error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class CloudApiServiceException : Xeption
{
    public CloudApiServiceException(Exception innerException) : base("Cloud api service error occurred", innerException)
    {
    }
}
