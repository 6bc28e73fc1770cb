/*
 * Wraps an Xeption from event service code under one fixed message passed to the Xeption base.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Events.Exceptions;

public class EventServiceException : Xeption
{
    public EventServiceException(Xeption innerException) : base("Device info service error occurred", innerException)
    {
    }
}
