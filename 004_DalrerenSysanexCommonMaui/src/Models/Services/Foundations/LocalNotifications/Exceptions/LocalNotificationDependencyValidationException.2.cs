/*
 * Local notification dependency validation error; it wraps an inner Xeption and always uses one
 * fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class LocalNotificationDependencyValidationException : Xeption
    {
        public LocalNotificationDependencyValidationException(Xeption innerException)
            : base("Notification dependency validation error occurred", innerException)
        { }
    }
}
