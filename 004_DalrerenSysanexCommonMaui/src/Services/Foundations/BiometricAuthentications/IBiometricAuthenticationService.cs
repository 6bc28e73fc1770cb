/*
 * Internal biometric operations with the same shape as the public client: retrieve the current
 * BiometricAuthentication, attempt authentication with one, and check availability.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications
{
    internal interface IBiometricAuthenticationService
    {
        Task<BiometricAuthentication> RetrieveBiometricAuthenticationAsync();
        Task<BiometricAuthentication> TryAuthenticateBiometricallyAsync(
            BiometricAuthentication biometricAuthentication);
        Task<bool> VerifyBiometricAuthenticationIsAvailableAsync();
    }
}
