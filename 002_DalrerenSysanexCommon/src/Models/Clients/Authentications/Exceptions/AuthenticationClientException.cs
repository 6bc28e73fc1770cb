/*
 * Wraps an inner Xeption under a fixed authentication-client error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.Authentications.Exceptions;

public class AuthenticationClientException : Xeption
{
    public AuthenticationClientException(Xeption innerException)
        : base(message: "Authentication client error occurred", innerException)
    { }
}
