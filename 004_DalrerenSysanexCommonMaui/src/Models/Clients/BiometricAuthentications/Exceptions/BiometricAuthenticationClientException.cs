/*
 * Wraps a biometric authentication Xeption as the inner exception under a fixed client-level
 * message.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;

public class BiometricAuthenticationClientException(Xeption innerException) 
    : Xeption(message: "Biometric authentication client error occurred", innerException);
