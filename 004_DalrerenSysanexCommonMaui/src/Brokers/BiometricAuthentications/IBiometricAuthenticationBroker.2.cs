/*
 * Internal abstraction over the Plugin.Fingerprint API. It runs an authentication from a request
 * configuration and reports the authentication type, fingerprint availability and a plain
 * availability flag.
 */
using Plugin.Fingerprint.Abstractions;

namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications
{
    internal interface IBiometricAuthenticationBroker
    {
        Task<FingerprintAuthenticationResult> AuthenticateAsync(
            AuthenticationRequestConfiguration authenticationRequestConfiguration);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
        Task<FingerprintAvailability> GetFingerprintAvailabilityAsync();
        Task<bool> IsAvailableAsync();
    }
}
