/*
 * Failed biometric authentication service error that accepts any Exception as cause, not only an
 * Xeption, under a fixed message.
 */
using System;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class FailedBiometricAuthenticationServiceException : Xeption
{
    public FailedBiometricAuthenticationServiceException(Exception innerException)
        : base(message: "Failed biometric authentication service error occurred", innerException)
    { }
}
