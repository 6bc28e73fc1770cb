/*
 * Client-level authentication failure that wraps an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Authentications.Exceptions;

public class AuthenticationClientException : Xeption
{
    public AuthenticationClientException(Xeption innerException)
        : base(message: "Authentication client error occurred", innerException)
    { }
}
