/*
 * Wraps a local notification validation Xeption at client level, keeping it as the inner
 * exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.LocalNotifications.Exceptions;

public class LocalNotificationClientValidationException(Xeption innerException)
    : Xeption(message: "Local notification client validation error occurred", innerException);
