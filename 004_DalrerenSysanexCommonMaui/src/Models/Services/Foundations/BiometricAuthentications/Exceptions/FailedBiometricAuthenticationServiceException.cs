/*
 * Accepts any Exception, so unexpected biometric service errors can be wrapped as an Xeption.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class FailedBiometricAuthenticationServiceException(Exception innerException)
    : Xeption(message: "Failed biometric authentication service error occurred", innerException);
