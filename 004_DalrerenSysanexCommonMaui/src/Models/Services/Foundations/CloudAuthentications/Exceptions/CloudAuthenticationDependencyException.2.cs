/*
 * Cloud authentication dependency error that wraps an inner Xeption, using either a fixed default
 * message or a message the caller passes in.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationDependencyException : Xeption
    {
        public CloudAuthenticationDependencyException(Xeption innerException)
            : base("Cloud authentication dependency error occurred", innerException)
        { }

        public CloudAuthenticationDependencyException(string message, Xeption innerException)
          : base(message, innerException)
        { }
    }
}
