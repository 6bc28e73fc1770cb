/*
 * Signals a null credential with a fixed message and no inner exception attached.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class NullBionicCredentialException : Xeption
{
    public NullBionicCredentialException()
        : base(message: "Bionic credential is null")
    { }
}
