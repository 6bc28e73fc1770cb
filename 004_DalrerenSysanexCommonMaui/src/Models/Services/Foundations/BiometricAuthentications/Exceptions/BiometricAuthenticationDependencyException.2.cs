/*
 * Biometric authentication dependency failure that keeps the dependency's Xeption as inner
 * exception under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationDependencyException : Xeption
{
    public BiometricAuthenticationDependencyException(Xeption innerException)
        : base(message: "Biometric authentication dependency error occurred", innerException)
    { }
}
