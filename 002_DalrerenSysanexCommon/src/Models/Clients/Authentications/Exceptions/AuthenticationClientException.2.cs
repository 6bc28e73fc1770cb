/*
 * Wraps a Xeption from authentication client calls under a fixed message, keeping the original as
 * its inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.Authentications.Exceptions;

public class AuthenticationClientException : Xeption
{
    public AuthenticationClientException(Xeption innerException)
        : base(message: "Authentication client error occurred", innerException) { }
}
