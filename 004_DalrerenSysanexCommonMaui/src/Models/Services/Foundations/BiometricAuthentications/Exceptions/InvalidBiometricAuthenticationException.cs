/*
 * Fixed-message Xeption, with no inner exception, for an invalid biometric authentication.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;

public class InvalidBiometricAuthenticationException() : Xeption(message: "Biometric authentication is invalid");
