/*
 * Wraps an inner Xeption as a local notification dependency validation error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class LocalNotificationDependencyValidationException : Xeption
{
    public LocalNotificationDependencyValidationException(Xeption innerException)
        : base(message: "Notification dependency validation error occurred", innerException)
    { }
}
