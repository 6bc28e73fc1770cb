/*
 * Wraps an inner Xeption as a local notification service error under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class LocalNotificationServiceException : Xeption
{
    public LocalNotificationServiceException(Xeption innerException)
        : base(message: "Notification service error occurred.", innerException)
    { }
}
