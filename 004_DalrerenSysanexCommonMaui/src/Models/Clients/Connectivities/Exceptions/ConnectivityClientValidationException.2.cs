/*
 * Thrown by ConnectivityClient for validation failures, carrying the validation exception's inner
 * Xeption as cause.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;

public class ConnectivityClientValidationException : Xeption
{
    public ConnectivityClientValidationException(Xeption innerException)
        : base(message: "Connectivity client validation error occurred", innerException)
    { }
}
