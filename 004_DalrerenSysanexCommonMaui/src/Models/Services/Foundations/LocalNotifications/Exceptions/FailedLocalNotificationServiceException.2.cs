/*
 * Wraps any raw Exception from local notification handling; the fixed message is passed by named
 * argument.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class FailedLocalNotificationServiceException : Xeption
    {
        public FailedLocalNotificationServiceException(Exception innerException)
            : base(message: "Failed notification service error occurred.", innerException)
        { }
    }
}
