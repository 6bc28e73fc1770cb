/*
 * Biometric authentication service failure that keeps an Xeption cause as inner exception under a
 * fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationServiceException : Xeption
{
    public BiometricAuthenticationServiceException(Xeption innerException)
        : base(message: "Biometric authentication service error occurred", innerException)
    { }
}
