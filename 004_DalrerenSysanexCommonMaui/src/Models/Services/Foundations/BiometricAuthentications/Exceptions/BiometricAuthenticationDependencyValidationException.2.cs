/*
 * Biometric authentication dependency validation failure that keeps an Xeption cause as inner
 * exception under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationDependencyValidationException : Xeption
{
    public BiometricAuthenticationDependencyValidationException(Xeption innerException)
        : base(message: "Biometric authentication dependency validation error occurred", innerException)
    { }
}
