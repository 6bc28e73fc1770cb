/*
 * Support client failure that carries an Xeption cause under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Supports.Exceptions;

public class SupportClientException : Xeption
{
    public SupportClientException(Xeption innerException)
        : base(message: "Support client error occurred", innerException)
    { }
}
