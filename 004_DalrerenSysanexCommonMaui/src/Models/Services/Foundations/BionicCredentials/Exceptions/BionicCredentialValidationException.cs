/*
 * Wraps an inner Xeption as a validation error with a fixed message, and the inner error is
 * required.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialValidationException : Xeption
{
    public BionicCredentialValidationException(Xeption innerException)
        : base(message: "Api key validation error occurred", innerException)
    { }
}
