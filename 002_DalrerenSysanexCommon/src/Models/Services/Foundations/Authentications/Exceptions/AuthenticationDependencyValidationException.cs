/*
 * Xeption wrapper for validation failures reported by a cloud authentication dependency. It wraps
 * another Xeption under either a fixed default message or one given by the caller.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class AuthenticationDependencyValidationException : Xeption
    {
        public AuthenticationDependencyValidationException(Xeption innerException)
            : base(
                message: "Cloud authentication dependency validation error occurred",
                innerException: innerException)
        { }

        public AuthenticationDependencyValidationException(string message, Xeption innerException)
            : base(message, innerException)
        { }
    }
}
