/*
 * Wraps a local notification service Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientServiceException(Xeption innerException)
    : Xeption(message: "Notification client service error occurred", innerException);
