/*
 * Invalid bionic credential error with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class InvalidBionicCredentialException : Xeption
{
    public InvalidBionicCredentialException()
        : base("Bionic credential is invalid")
    { }
}
