/*
 * Wraps any Exception, not only an Xeption, as a failed dependency validation error with a fixed
 * message, keeping the original as its inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class FailedBionicCredentialDependencyValidationException : Xeption
{
    public FailedBionicCredentialDependencyValidationException(Exception innerException)
        : base(message: "Failed api key dependency validation error occurred", innerException)
    { }
}
