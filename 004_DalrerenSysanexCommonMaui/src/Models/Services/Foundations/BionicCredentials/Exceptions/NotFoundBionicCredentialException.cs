/*
 * Signals a credential that is not found, and its constructor takes no arguments and sets a fixed
 * message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class NotFoundBionicCredentialException : Xeption
{
    public NotFoundBionicCredentialException()
        : base(message: "Bionic credential not found")
    { }
}
