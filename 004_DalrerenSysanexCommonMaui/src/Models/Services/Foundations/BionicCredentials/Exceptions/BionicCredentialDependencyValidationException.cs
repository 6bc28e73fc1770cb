/*
 * Wraps an inner Xeption as a dependency validation error with a fixed message, and this
 * constructor accepts only an Xeption, not any Exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialDependencyValidationException : Xeption
{
    public BionicCredentialDependencyValidationException(Xeption innerException)
        : base(message: "Api key dependency validation error occurred", innerException)
    { }
}
