/*
 * Signals an invalid credential with a fixed message and no inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class InvalidBionicCredentialException : Xeption
{
    public InvalidBionicCredentialException()
        : base(message: "Bionic credential is invalid")
    { }
}
