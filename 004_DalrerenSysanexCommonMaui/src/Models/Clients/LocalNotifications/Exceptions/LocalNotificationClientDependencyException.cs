/*
 * Wraps a local notification dependency Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientDependencyException(Xeption innerException)
    : Xeption(message: "Notification client dependency error occurred", innerException);
