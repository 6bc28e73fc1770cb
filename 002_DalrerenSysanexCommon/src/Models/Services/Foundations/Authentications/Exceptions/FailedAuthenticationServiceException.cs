/*
 * Xeption wrapper for failed cloud authentication service calls. It takes any Exception as the
 * inner one, with either a fixed default message or one the caller provides.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class FailedAuthenticationServiceException : Xeption
    {
        public FailedAuthenticationServiceException(Exception innerException)
            : base(
                message: "Failed cloud authentication service error occurred", 
                innerException: innerException)
        { }

        public FailedAuthenticationServiceException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
