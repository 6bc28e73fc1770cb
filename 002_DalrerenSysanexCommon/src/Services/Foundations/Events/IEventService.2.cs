/*
 * Internal contract that logs a client event and returns the created Event. The error code is
 * optional.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.Events;

internal interface IEventService
{
    Task<Event> LogEventAsync(
        ClientEventType eventType,
        string eventDescription,
        string errCode = null);
}
