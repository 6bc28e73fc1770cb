/*
 * Declares the low-level biometric calls, all asynchronous and typed with the fingerprint plugin's
 * own request, result, authentication-type and availability types.
 */
using CommunityToolkit.Maui.Core.Platform;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;


namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications
{
    internal interface IBiometricAuthenticationBroker
    {
        ValueTask<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authenticationRequestConfiguration);

        ValueTask<AuthenticationType> GetAuthenticationTypeAsync();

        ValueTask<FingerprintAvailability> GetFingerprintAvailabilityAsync();
        /// <summary>
        /// Returns a plain bool, while the call above returns the plugin's detailed availability
        /// value.
        /// </summary>
        ValueTask<bool> IsAvailableAsync();
    }
}
