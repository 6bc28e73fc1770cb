/*
 * Failed cloud authentication service error wrapping any Exception, under either a fixed message
 * or one chosen by the caller.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudAuthentications.Exceptions;

public class FailedCloudAuthenticationServiceException : Xeption
{
    public FailedCloudAuthenticationServiceException(Exception innerException)
        : base(message: "Failed cloud authentication service error occurred", innerException)
    { }

    /// <summary>
    /// Lets the caller replace the fixed message while still keeping the cause.
    /// </summary>
    public FailedCloudAuthenticationServiceException(string message, Exception innerException)
        : base(message, innerException)
    { }
}
