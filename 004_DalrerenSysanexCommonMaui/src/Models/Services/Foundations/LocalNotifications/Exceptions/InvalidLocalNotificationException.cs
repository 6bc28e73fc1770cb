/*
 * Reports an invalid local notification with a fixed message and no inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class InvalidLocalNotificationException : Xeption
{
    public InvalidLocalNotificationException()
        : base(message: "Invalid notification error occurred")
    { }
}
