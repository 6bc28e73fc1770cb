/*
 * Wraps a support validation Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Supports.Exceptions;

public class SupportClientValidationException(Xeption innerException) 
    : Xeption(message: "Support client validation error occurred", innerException);
