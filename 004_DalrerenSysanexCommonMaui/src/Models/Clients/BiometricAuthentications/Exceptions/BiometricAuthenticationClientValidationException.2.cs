/*
 * Biometric authentication client validation failure that keeps an Xeption as its inner exception
 * under a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationClientValidationException : Xeption
{
    public BiometricAuthenticationClientValidationException(Xeption innerException)
        : base(message: "Biometric authentication client validation error occurred", innerException)
    { }
}
