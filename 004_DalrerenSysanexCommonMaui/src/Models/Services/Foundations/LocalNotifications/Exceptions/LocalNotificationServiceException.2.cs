/*
 * Local notification service error wrapping an inner Xeption, with its fixed message passed by
 * named argument.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class LocalNotificationServiceException : Xeption
    {
        public LocalNotificationServiceException(Xeption innerException)
             : base(message: "Notification service error occurred.", innerException)
        { }
    }
}
