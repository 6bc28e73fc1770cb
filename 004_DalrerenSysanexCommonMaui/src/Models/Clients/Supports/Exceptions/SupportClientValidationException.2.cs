/*
 * Support client validation failure that carries an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Supports.Exceptions;

public class SupportClientValidationException : Xeption
{
    public SupportClientValidationException(Xeption innerException)
        : base(message: "Support client validation error occurred", innerException)
    { }
}
