/*
 * Xeption wrapper for dependency failures during cloud authentication. One constructor supplies a
 * fixed message and the other takes a custom one, and both require a Xeption as the inner
 * exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class AuthenticationDependencyException : Xeption
    {
        public AuthenticationDependencyException(Xeption innerException)
            : base(
                message: "Cloud authentication dependency error occurred",
                innerException: innerException)
        { }

        public AuthenticationDependencyException(string message, Xeption innerException)
            : base(message, innerException)
        { }
    }
}
