/*
 * Wraps an inner Xeption as a connectivity service error with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

public class ConnectivityServiceException : Xeption
{
    public ConnectivityServiceException(Xeption innerException)
    : base(message: "Connectivity service error occurred", innerException)
    { }
}
