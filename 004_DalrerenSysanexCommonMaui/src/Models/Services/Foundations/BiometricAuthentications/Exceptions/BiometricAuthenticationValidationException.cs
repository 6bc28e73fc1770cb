/*
 * Service-level wrapper for a biometric authentication validation Xeption, kept as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationValidationException(Xeption innerException)
    : Xeption(message: "Biometric authentication validation error occurred", innerException);
