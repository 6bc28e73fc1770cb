/*
 * Public biometric sign-in API. It retrieves the current BiometricAuthentication, attempts a local
 * authentication with a given one and returns a BiometricAuthentication, or only checks
 * availability.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

namespace Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications
{
    public interface IBiometricAuthenticationClient
    {
        Task<BiometricAuthentication> TryAuthenticateLocallyAsync(
            BiometricAuthentication biometricAuthentication);
        Task<BiometricAuthentication> RetrieveBiometricAuthenticationAsync();
        Task<bool> VerifyBiometricAuthenticationIsAvailableAsync();
    }
}
