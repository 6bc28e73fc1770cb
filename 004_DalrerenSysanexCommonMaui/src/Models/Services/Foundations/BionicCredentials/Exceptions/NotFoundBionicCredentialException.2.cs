/*
 * Bionic credential not-found error with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class NotFoundBionicCredentialException : Xeption
{
    public NotFoundBionicCredentialException()
        : base("Bionic credential not found")
    { }
}
