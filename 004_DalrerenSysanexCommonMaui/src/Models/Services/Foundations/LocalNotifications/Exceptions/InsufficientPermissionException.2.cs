/*
 * Permission failure for local notifications, wrapping any Exception as its cause with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class InsufficientPermissionException : Xeption
    {
        public InsufficientPermissionException(Exception innerException)
            : base("Insufficient permission error occurred", innerException)
        { }
    }
}
