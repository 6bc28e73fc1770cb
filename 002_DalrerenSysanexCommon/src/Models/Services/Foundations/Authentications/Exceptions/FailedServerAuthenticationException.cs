/*
 * Xeption for a failed cloud authentication. It wraps another Xeption under either the default
 * message or a custom one.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class FailedServerAuthenticationException : Xeption
    {
        public FailedServerAuthenticationException(Xeption innerException)
            :base(message: "Failed cloud authentication error occurred", innerException)
        { }

        public FailedServerAuthenticationException(string message, Xeption innerException)
            : base(message, innerException)
        { }
    }
}
