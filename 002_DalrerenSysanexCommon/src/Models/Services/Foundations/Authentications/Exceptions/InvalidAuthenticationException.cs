/*
 * Xeption for an invalid cloud authentication, raised either alone or wrapping another Xeption.
 * Both constructors use the same fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class InvalidAuthenticationException : Xeption
    {
        public InvalidAuthenticationException()
            : base(message: "Invalid cloud authentication error occurred")
        { }

        public InvalidAuthenticationException(Xeption innerException)
            : base(message: "Invalid cloud authentication error occurred", innerException)
        { }
    }
}
