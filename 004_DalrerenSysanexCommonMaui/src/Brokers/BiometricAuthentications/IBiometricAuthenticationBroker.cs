/*
 * Declares the biometric operations the service layer relies on: reading the device's
 * authentication type and availability, and running an authentication prompt with a plugin
 * configuration.
 */
using Plugin.Fingerprint.Abstractions;

namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications
{
    public partial interface IBiometricAuthenticationBroker
    {
        ValueTask<AuthenticationType> GetAuthenticationTypeAsync();
        ValueTask<bool> IsAvailableAsync();

        ValueTask<FingerprintAvailability> GetFingerprintAvailabilityAsync();

        ValueTask<FingerprintAuthenticationResult> AuthenticateAsync(
            AuthenticationRequestConfiguration authenticationRequestConfiguration);
    }
}
