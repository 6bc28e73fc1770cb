/*
 * Wraps any Exception as an insufficient permission error in the local notification namespace,
 * keeping the original as its inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions
{
    public class InsufficientPermissionException : Xeption
    {
        public InsufficientPermissionException(Exception innerException)
            : base(message: "Insufficient permission error occurred", innerException)
        {
        }
    }
}
