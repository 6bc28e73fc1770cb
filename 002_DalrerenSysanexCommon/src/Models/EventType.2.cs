/*
 * A named and described event kind, keyed by a numeric id.
 */
namespace Dalreren.Sysanex.Common.Models;

public class EventType
{
    public long Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }
}
