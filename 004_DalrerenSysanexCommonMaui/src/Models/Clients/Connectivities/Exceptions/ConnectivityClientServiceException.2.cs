/*
 * Thrown by ConnectivityClient for service failures, carrying the service exception's inner
 * Xeption as cause.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;

public class ConnectivityClientServiceException : Xeption
{
    public ConnectivityClientServiceException(Xeption innerException)
        : base("Connectivity client service error occurred", innerException)
    { }
}
