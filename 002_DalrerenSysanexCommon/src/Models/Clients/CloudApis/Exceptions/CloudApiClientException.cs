/*
 * Wraps an inner Xeption under a fixed cloud-API-client error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientException : Xeption
{
    public CloudApiClientException(Xeption innerException)
        : base(message: "Cloud api client error occurred", innerException)
    { }
}
