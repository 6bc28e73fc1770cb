/*
 * Wraps an inner Xeption as a service-level error with a fixed message, and only Xeption inner
 * errors are accepted.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialServiceException : Xeption
{
    public BionicCredentialServiceException(Xeption innerException)
        : base(message: "APi key service error occurred", innerException)
    { }
}
