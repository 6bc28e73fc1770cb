/*
 * Wraps an inner Xeption from authentication work under one fixed service-error message.
 */
using Xeptions;

namespace PelteMex.Models.Services.Foundations.Authentications.Exceptions;
public class AuthenticationServiceException : Xeption
{
    public AuthenticationServiceException(Xeption innerException)
        : base("Authentication service error occurred", innerException) { }
}
