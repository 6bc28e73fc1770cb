/*
 * Xeption for a null cloud authentication, with no inner exception. The message is fixed unless
 * the caller passes one.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class NullAuthenticationException : Xeption
    {
        public NullAuthenticationException()
            : base(message: "Cloud authentication is null")
        { }

        public NullAuthenticationException(string message)
            : base(message)
        { }
    }
}
