/*
 * Client-level authentication validation failure; unlike most siblings it accepts any Exception,
 * not only an Xeption, as cause.
 */
using Xeptions;
using System;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Authentications.Exceptions;

public class AuthenticationClientValidationException : Xeption
{
    public AuthenticationClientValidationException(Exception innerException)
        : base(message: "Authentication client validation error occurred", innerException)
    { }
}
