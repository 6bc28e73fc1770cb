/*
 * Cloud authentication service error; unlike its siblings it accepts any Exception as the inner
 * cause, with a default or caller-supplied message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions
{
    public class CloudAuthenticationServiceException : Xeption
    {
        public CloudAuthenticationServiceException(Exception innerException)
            : base("Cloud authentication service error occurred", innerException)
        { }

        public CloudAuthenticationServiceException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
