/*
 * Accepts any Exception, so raw errors from a biometric dependency can be wrapped as an Xeption.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class FailedBiometricAuthenticationDependencyException(Exception innerException)
    : Xeption(message: "Failed biometric authentication dependency error occurred", innerException);
