/*
 * Cloud api client validation failure that carries an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientValidationException : Xeption
{
    public CloudApiClientValidationException(Xeption innerException)
        : base(message: "Cloud api client validation error occurred", innerException)
    { }
}
