/*
 * Raised without an inner cause when a local notification is null.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class NullLocalNotificationException : Xeption
    {
        public NullLocalNotificationException()
            : base("Notification is null")
        { }
    }
}
