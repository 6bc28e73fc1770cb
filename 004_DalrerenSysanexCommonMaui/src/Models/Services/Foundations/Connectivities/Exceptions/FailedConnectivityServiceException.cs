/*
 * Wraps any Exception, not only an Xeption, as a failed connectivity service error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

public class FailedConnectivityServiceException : Xeption
{
    public FailedConnectivityServiceException(Exception innerException)
        : base(message: "Failed connectivity service error occurred", innerException)
    { }
}
