/*
 * Stores a notification; each new instance gets a time-ordered version 7 Guid, with creation and
 * update times set in UTC at construction.
 */
namespace Dalreren.Sysanex.Common.Models.Notifications;

public class BionicNotification
{
    public string? Name { get; set; }
    public string? Description { get; set; }
    public Guid Id { get; set; } = Guid.CreateVersion7();
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;
    public bool IsRead { get; set; }
    public BionicNotificationType Type { get; set; }
}
