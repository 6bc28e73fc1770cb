/*
 * Null bionic credential error with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class NullBionicCredentialException : Xeption
{
    public NullBionicCredentialException()
        : base("Bionic credential is null")
    { }
}
