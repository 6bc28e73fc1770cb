/*
 * Wraps an inner Xeption as a local notification validation error, with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class LocalNotificationValidationException : Xeption
{
    public LocalNotificationValidationException(Xeption innerException)
        : base(message: "Notification validation error occurred", innerException)
    { }
}
