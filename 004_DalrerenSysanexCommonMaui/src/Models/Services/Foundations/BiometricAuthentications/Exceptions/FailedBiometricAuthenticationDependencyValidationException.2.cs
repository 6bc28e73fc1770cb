/*
 * Failed biometric authentication dependency validation error that accepts any Exception as cause,
 * not only an Xeption, under a fixed message.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class FailedBiometricAuthenticationDependencyValidationException : Xeption
{
    public FailedBiometricAuthenticationDependencyValidationException(Exception innerException)
        : base(message: "Failed biometric authentication dependency validation error occurred", innerException)
    { }
}
