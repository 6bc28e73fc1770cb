/*
 * Notification severity. Unknown is the zero default value.
 */
namespace Dalreren.Sysanex.Common.Models.Notifications;

public enum BionicNotificationType
{
    Unknown,
    Information,
    Warning
}
