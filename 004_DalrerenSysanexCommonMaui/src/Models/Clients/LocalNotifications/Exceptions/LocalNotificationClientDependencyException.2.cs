/*
 * Local notification client failure from a dependency, keeping the dependency's Xeption under a
 * fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientDependencyException : Xeption
{
    public LocalNotificationClientDependencyException(Xeption innerException)
        : base(message: "Notification client dependency error occurred", innerException)
    { }
}
