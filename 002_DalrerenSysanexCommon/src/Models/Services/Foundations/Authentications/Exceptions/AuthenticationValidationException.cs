/*
 * Xeption wrapper for cloud authentication validation failures. It wraps another Xeption under
 * either a fixed default message or a caller-given one.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class AuthenticationValidationException : Xeption
    {
        public AuthenticationValidationException(Xeption innerException)
            : base(
                message: "Cloud authentication validation error occurred",
                innerException: innerException)
        { }

        public AuthenticationValidationException(string message, Xeption innerException)
            : base(message, innerException)
        { }
    }
}
