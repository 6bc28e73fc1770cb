/*
 * Signals a cancelled authentication operation, keeping the Xeption that caused it under a fixed
 * message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Authentications.Exceptions;

public class OperationCanceledAuthenticationException : Xeption
{
    public OperationCanceledAuthenticationException(Xeption innerException)
        : base(message: "Operation canceled error occurred", innerException)
    { }
}
