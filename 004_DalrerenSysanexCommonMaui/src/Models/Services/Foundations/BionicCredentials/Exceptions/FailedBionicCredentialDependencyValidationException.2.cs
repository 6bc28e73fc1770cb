/*
 * Failed bionic credential dependency validation error that accepts any Exception as cause; its
 * message speaks of an api key.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BionicCredentials.Exceptions;

public class FailedBionicCredentialDependencyValidationException : Xeption
{
    public FailedBionicCredentialDependencyValidationException(Exception innerException)
        : base("Failed api key dependency validation error occurred", innerException)
    { }
}
