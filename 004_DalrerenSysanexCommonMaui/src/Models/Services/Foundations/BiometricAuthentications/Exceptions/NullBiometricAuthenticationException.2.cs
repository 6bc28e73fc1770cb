/*
 * Null biometric authentication error with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class NullBiometricAuthenticationException : Xeption
{
    public NullBiometricAuthenticationException()
        : base(message: "Biometric authentication is null")
    { }
}
