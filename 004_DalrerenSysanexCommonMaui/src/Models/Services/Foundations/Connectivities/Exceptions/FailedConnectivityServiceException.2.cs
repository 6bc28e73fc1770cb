/*
 * Wraps any raw Exception from connectivity handling in a Xeption with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions
{
    public class FailedConnectivityServiceException : Xeption
    {
        public FailedConnectivityServiceException(Exception innerException)
             : base("Failed connectivity service error occurred", innerException)
        { }
    }
}
