/*
 * Logs a client event with a description and an optional error code that defaults to null,
 * returning an Event.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.Events;

internal interface IEventService
{
    Task<Event> LogEventAsync(
        ClientEventType eventType,
        string eventDescription,
        string? errCode = null!);
}
