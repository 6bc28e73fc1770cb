/*
 * Accepts any Exception, so raw validation errors from a biometric dependency become an Xeption.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class FailedBiometricAuthenticationDependencyValidationException(Exception innerException)
    : Xeption(message: "Failed biometric authentication dependency validation error occurred", innerException);
