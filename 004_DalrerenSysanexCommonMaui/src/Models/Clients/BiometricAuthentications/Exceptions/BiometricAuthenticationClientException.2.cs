/*
 * Biometric authentication client failure that keeps an Xeption as its inner exception under a
 * fixed message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationClientException : Xeption
{
    public BiometricAuthenticationClientException(Xeption innerException)
        : base(message: "Biometric authentication client error occurred", innerException)
    { }
}
