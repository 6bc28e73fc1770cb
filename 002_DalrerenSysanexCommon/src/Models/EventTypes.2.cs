/*
 * Builds one static list of EventType entries: every ClientEventType value first, then every
 * WebEventType value, each marked Client Event or Web Event. Entries can then be looked up by part
 * of their name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalreren.Sysanex.Common.Models;

public class EventTypes
{
    public static List<EventType> All
    {
        get; private set;
    } = new();

    /// <summary>
    /// Runs once, before the first access to All. Id is the enum member's numeric value and Name is
    /// the member's name.
    /// </summary>
    static EventTypes()
    {
        // Add ClientEventType enum values
        foreach (var enumValue in Enum.GetValues<ClientEventType>())
        {
            var eventType = new EventType
                            {
                                Id = Convert.ToInt64(enumValue),
                                Name = enumValue.ToString(),
                                Description = "Client Event"
                            };
            All.Add(eventType);
        }

        // Add WebEventType enum values
        foreach (var enumValue in Enum.GetValues<WebEventType>())
        {
            var eventType = new EventType
                            {
                                Id = Convert.ToInt64(enumValue),
                                Name = enumValue.ToString(),
                                Description = "Web Event"
                            };
            All.Add(eventType);
        }
    }

    /// <summary>
    /// The match is case-sensitive. Client entries are checked before web entries, and null is
    /// returned when nothing matches.
    /// </summary>
    public static EventType ByNameContains(string namePart)
    {
        return All.FirstOrDefault(et => et.Name.Contains(namePart));
    }
}
