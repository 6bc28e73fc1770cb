/*
 * Wraps an inner Xeption as a connectivity validation error under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

public class ConnectivityValidationException : Xeption
{
    public ConnectivityValidationException(Xeption innerException)
        : base(message: "Connectivity validation error occurred", innerException)
    { }
}
