/*
 * Bionic credential dependency validation failure wrapping an Xeption; its fixed message speaks of
 * an api key.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialDependencyValidationException : Xeption
{
    public BionicCredentialDependencyValidationException(Xeption innerException)
        : base("Api key dependency validation error occurred", innerException)
    { }
}
