/*
 * Local notification client validation failure; the Xeption passed in is kept as its inner
 * exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientValidationException : Xeption
{
    public LocalNotificationClientValidationException(Xeption innerException)
        : base("Local notification client validation error occurred", innerException)
    { }
}
