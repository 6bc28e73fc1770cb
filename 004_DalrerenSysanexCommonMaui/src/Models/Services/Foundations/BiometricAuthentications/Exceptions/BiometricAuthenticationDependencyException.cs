/*
 * Service-level wrapper for a biometric authentication dependency Xeption, kept as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationDependencyException(Xeption innerException)
    : Xeption(message: "Biometric authentication dependency error occurred", innerException);
