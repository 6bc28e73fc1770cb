/*
 * Information and Warning take the implicit values 1 and 2 after Unknown at 0.
 */
namespace Dalreren.Sysanex.Common.Models.Notifications;

public enum BionicNotificationType
{
    Unknown = 0,
    Information,
    Warning
}
