/*
 * The static constructor fills All once, listing client types first and then web types, tagged by
 * description; ByNameContains searches that list.
 */
namespace Dalreren.Sysanex.Common.Models;

public class EventTypes
{
  public static List<EventType> All { get; private set; }

  static EventTypes()
  {
    All = [];
    foreach (var et in Enum.GetValues<ClientEventType>())
    {
      var eventType = new EventType() { Id = Convert.ToInt64(et), Name = et.ToString(), Description = "Client Event" };
      All.Add(eventType);
    }
    foreach (var et in Enum.GetValues<WebEventType>())
    {
      var eventType = new EventType() { Id = Convert.ToInt64(et), Name = et.ToString(), Description = "Web Event" };
      All.Add(eventType);
    }
  }

  public static EventType ByNameContains(string namePart)
  {
    // Returns the first entry in list order, so a client type wins over a web type. The match is
    // case-sensitive, and the result is null when nothing matches.
    return All.FirstOrDefault(et => et.Name.Contains(namePart));
  }


}
