/*
 * Wraps a Xeption from cloud API client calls under a fixed message, keeping the original as
 * inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientException : Xeption
{
    public CloudApiClientException(Xeption innerException)
        : base(message: "Cloud api client error occurred", innerException) { }
}
