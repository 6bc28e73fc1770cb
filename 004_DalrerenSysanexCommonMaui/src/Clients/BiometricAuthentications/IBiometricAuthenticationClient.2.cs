/*
 * Public biometric entry point whose calls use the library's own BiometricAuthentication model and
 * bool rather than plugin types.
 */
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

namespace Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications
{
    public interface IBiometricAuthenticationClient
    {
        /// <summary>
        /// Takes a BiometricAuthentication and hands one back, rather than returning a bare flag.
        /// </summary>
        ValueTask<BiometricAuthentication> TryAuthenticateLocallyAsync(
            BiometricAuthentication biometricAuthentication);

        ValueTask<BiometricAuthentication> RetrieveBiometricAuthenticationAsync();

        ValueTask<bool> VerifyBiometricAuthenticationIsAvailableAsync();
    }
}
