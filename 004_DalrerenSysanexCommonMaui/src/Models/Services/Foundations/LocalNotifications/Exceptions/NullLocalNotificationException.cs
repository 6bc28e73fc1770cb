/*
 * Reports a null local notification with a fixed message and no inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class NullLocalNotificationException : Xeption
{
    public NullLocalNotificationException()
        : base(message: "Notification is null")
    { }
}
