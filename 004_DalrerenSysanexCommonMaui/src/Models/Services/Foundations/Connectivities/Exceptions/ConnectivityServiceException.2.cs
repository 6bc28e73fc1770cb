/*
 * Connectivity service error that wraps an inner Xeption with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions
{
    public class ConnectivityServiceException : Xeption
    {
        public ConnectivityServiceException(Xeption innerException)
            : base("Connectivity service error occurred", innerException)
        { }
    }
}
