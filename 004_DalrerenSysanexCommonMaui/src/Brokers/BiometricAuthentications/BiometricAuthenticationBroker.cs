/*
 * Forwards each biometric query and the authentication prompt to the Plugin.Fingerprint singleton
 * CrossFingerprint.Current and returns the awaited plugin result as a ValueTask. No mapping,
 * validation or error handling happens here, so any plugin exception reaches the caller.
 */
using Plugin.Fingerprint.Abstractions;

namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications
{
    public partial class BiometricAuthenticationBroker
    {
        private static async ValueTask<AuthenticationType> GetAuthenticationTypeAsync() =>
            await CrossFingerprint.Current.GetAuthenticationTypeAsync();

        private static async ValueTask<bool> IsAvailableAsync() =>
            await CrossFingerprint.Current.IsAvailableAsync();

        private static async ValueTask<FingerprintAvailability> GetFingerprintAvailabilityAsync() =>
            await CrossFingerprint.Current.GetAvailabilityAsync();

        /// <summary>
        /// The configuration is handed to the plugin unchanged, and the plugin shows the system
        /// prompt.
        /// </summary>
        private static async ValueTask<FingerprintAuthenticationResult> AuthenticateAsync(
            AuthenticationRequestConfiguration authenticationRequestConfiguration) =>
                await CrossFingerprint.Current.AuthenticateAsync(authenticationRequestConfiguration);
    }
}
