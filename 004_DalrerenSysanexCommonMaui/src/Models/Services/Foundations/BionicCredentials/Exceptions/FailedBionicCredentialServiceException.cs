/*
 * Wraps any Exception as a failed service error, so failures from outside Xeption are carried
 * under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class FailedBionicCredentialServiceException : Xeption
{
    public FailedBionicCredentialServiceException(Exception innerException)
        : base(message: "Failed api key service error occurred", innerException)
    { }
}
