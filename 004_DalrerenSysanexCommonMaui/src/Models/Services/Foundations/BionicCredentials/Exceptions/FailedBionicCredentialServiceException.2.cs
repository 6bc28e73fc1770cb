/*
 * Failed bionic credential service error that accepts any Exception as cause; its message speaks
 * of an api key.
 */
using Xeptions;
using System;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class FailedBionicCredentialServiceException : Xeption
{
    public FailedBionicCredentialServiceException(Exception innerException)
        : base("Failed api key service error occurred", innerException)
    { }
}
