/*
 * Local notification validation error that wraps an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class LocalNotificationValidationException : Xeption
    {
        public LocalNotificationValidationException(Xeption innerException)
            : base("Notification validation error occurred", innerException)
        { }
    }
}
