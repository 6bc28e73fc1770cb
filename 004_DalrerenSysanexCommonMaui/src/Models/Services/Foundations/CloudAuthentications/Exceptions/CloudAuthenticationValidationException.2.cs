/*
 * Cloud authentication validation error wrapping an inner Xeption, built either with a fixed
 * default message or with a custom one from the caller.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationValidationException : Xeption
    {
        public CloudAuthenticationValidationException(Xeption innerException)
            : base("Cloud authentication validation error occurred", innerException)
        { }

        public CloudAuthenticationValidationException(string message, Xeption innerException)
          : base(message, innerException)
        { }
    }
}
