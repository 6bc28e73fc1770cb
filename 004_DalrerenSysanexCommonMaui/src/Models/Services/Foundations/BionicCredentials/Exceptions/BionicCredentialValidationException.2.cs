/*
 * Bionic credential validation failure wrapping an Xeption; its fixed message speaks of an api
 * key.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialValidationException : Xeption
{
    public BionicCredentialValidationException(Xeption innerException)
        : base("Api key validation error occurred", innerException)
    { }
}
