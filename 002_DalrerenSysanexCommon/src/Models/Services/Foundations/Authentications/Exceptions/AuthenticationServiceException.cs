/*
 * Xeption wrapper for cloud authentication service errors. Unlike the dependency wrappers, it
 * accepts any Exception as the inner one, with a fixed or custom message.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions
{
    public class AuthenticationServiceException : Xeption
    {
        public AuthenticationServiceException(Exception innerException)
            : base(
                message: "Cloud authentication service error occurred", 
                innerException: innerException)
        { }

        public AuthenticationServiceException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
