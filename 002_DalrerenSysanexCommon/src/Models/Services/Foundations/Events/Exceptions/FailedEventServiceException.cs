/*
 * Wraps any exception, not only an Xeption, from event service code under one fixed failure
 * message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Events.Exceptions;

public class FailedEventServiceException : Xeption
{
    public FailedEventServiceException(Exception innerException) : base("Failed device info service error occurred", innerException)
    {
    }
}
