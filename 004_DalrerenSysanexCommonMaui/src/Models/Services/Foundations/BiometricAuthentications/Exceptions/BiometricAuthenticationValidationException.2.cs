/*
 * Biometric authentication validation failure that keeps an Xeption cause as inner exception under
 * a fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationValidationException : Xeption
{
    public BiometricAuthenticationValidationException(Xeption innerException)
        : base(message: "Biometric authentication validation error occurred", innerException)
    { }
}
