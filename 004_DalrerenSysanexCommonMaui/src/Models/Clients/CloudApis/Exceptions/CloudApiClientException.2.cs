/*
 * Cloud api client failure that carries an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientException : Xeption
{
    public CloudApiClientException(Xeption innerException)
        : base(message: "Cloud api client error occurred", innerException)
    { }
}
