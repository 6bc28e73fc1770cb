/*
 * Service-level wrapper for a biometric authentication service Xeption, kept as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationServiceException(Xeption innerException)
    : Xeption(message: "Biometric authentication service error occurred", innerException);
