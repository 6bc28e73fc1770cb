/*
 * Connectivity validation error; it wraps an inner Xeption and always carries the same message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions
{
    public class ConnectivityValidationException : Xeption
    {
        public ConnectivityValidationException(Xeption innerException)
            : base("Connectivity validation error occurred", innerException)
        { }
    }
}
