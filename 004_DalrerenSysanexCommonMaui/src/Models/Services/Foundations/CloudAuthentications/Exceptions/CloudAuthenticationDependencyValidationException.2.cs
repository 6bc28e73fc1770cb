/*
 * Cloud authentication dependency validation error around an inner Xeption; one constructor
 * supplies a fixed message, the other takes the caller's own message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationDependencyValidationException : Xeption
    {
        public CloudAuthenticationDependencyValidationException(Xeption innerException)
            : base("Cloud authentication dependency validation error occurred", innerException)
        { }

        public CloudAuthenticationDependencyValidationException(string message, Xeption innerException)
            : base(message, innerException)
        { }
    }
}
