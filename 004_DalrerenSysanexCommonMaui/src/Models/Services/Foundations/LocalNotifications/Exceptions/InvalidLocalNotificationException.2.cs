/*
 * Local notification validation fault with no inner cause and a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class InvalidLocalNotificationException : Xeption
    {
        public InvalidLocalNotificationException()
             : base("Invalid notification error occurred")
        { }
    }
}
