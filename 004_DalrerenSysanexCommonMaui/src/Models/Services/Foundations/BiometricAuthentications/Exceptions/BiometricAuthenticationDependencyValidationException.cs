/*
 * Service-level wrapper for a biometric dependency validation Xeption, kept as the inner
 * exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationDependencyValidationException(Xeption innerException)
    : Xeption(message: "Biometric authentication dependency validation error occurred", innerException);
