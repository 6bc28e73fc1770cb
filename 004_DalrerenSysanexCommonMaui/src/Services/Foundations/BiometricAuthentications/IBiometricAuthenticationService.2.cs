/*
 * Internal biometric service with the same three calls as the public client, all on the library's
 * BiometricAuthentication model and bool, although it imports the broker namespaces.
 */
using Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;
using Plugin.Fingerprint;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications
{
    internal interface IBiometricAuthenticationService
    {
        ValueTask<BiometricAuthentication> RetrieveBiometricAuthenticationAsync();

        /// <summary>
        /// Named differently from the client's local-authentication call, but it has the same
        /// model-in, model-out shape.
        /// </summary>
        ValueTask<BiometricAuthentication> TryAuthenticateBiometricallyAsync(
            BiometricAuthentication biometricAuthentication);

        ValueTask<bool> VerifyBiometricAuthenticationIsAvailableAsync();
    }
}
