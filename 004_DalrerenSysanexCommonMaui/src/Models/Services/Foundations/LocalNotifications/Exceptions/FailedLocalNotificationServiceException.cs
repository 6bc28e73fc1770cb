/*
 * Wraps any Exception, not only an Xeption, as a failed local notification service error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;

public class FailedLocalNotificationServiceException : Xeption
{
    public FailedLocalNotificationServiceException(Exception innerException)
        : base(message: "Failed notification service error occurred.", innerException)
    { }
}
