/*
 * Event type with id, name and description; the copy constructor copies all three.
 */
namespace Dalreren.Sysanex.Common.Models;

public class EventType
{
  public long Id { get; set; }
  public string Name { get; set; }
  public string Description { get; set; }

  public EventType()
  {
  }

  public EventType(EventType et)
  {
    Id = et.Id;
    Name = et.Name;
    Description = et.Description;
  }

}
