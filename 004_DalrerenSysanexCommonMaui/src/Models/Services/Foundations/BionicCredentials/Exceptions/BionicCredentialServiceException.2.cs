/*
 * Bionic credential service failure wrapping an Xeption; its fixed message speaks of an api key.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class BionicCredentialServiceException : Xeption
{
    public BionicCredentialServiceException(Xeption innerException)
        : base("APi key service error occurred", innerException)
    { }
}
