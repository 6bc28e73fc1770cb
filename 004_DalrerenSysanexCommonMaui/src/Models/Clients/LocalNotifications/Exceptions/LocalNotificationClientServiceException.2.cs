/*
 * Local notification client service failure that keeps an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientServiceException : Xeption
{
    public LocalNotificationClientServiceException(Xeption innerException)
        : base(message: "Notification client service error occurred", innerException)
    { }
}
