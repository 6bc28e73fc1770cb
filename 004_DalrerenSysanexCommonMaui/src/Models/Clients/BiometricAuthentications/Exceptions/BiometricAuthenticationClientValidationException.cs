/*
 * Wraps a biometric authentication validation Xeption at client level, keeping it as the inner
 * exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationClientValidationException(Xeption innerException) 
    : Xeption(message: "Biometric authentication client validation error occurred", innerException);
