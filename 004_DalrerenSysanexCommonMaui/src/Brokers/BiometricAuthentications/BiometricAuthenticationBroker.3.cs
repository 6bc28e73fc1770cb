/*
 * Wraps the Plugin.Fingerprint instance from CrossFingerprint.Current so callers can check
 * biometric availability, read the authentication type and run an authentication prompt. Both
 * availability calls pass false for the plugin's flag, and the prompt is started on the main
 * thread.
 */
using Microsoft.Maui.ApplicationModel;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications
{
    internal class BiometricAuthenticationBroker : IBiometricAuthenticationBroker
    {
        private readonly IFingerprint fingerprint;

        public BiometricAuthenticationBroker() =>
            this.fingerprint = CrossFingerprint.Current;

        public async ValueTask<bool> IsAvailableAsync() =>
            await this.fingerprint.IsAvailableAsync(false);

        public async ValueTask<FingerprintAuthenticationResult> AuthenticateAsync(
            AuthenticationRequestConfiguration authenticationRequestConfiguration)
        {
            var tcs = new TaskCompletionSource<FingerprintAuthenticationResult>();

            // The prompt is raised on the UI thread, and the TaskCompletionSource carries its
            // result back out. If the plugin throws, the awaited main-thread call rethrows before
            // tcs.Task is ever awaited.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var authenticationResult = await this.fingerprint.AuthenticateAsync(authenticationRequestConfiguration);
                tcs.SetResult(authenticationResult);
            }).ConfigureAwait(false);

            return await tcs.Task;
        }

        public async ValueTask<AuthenticationType> GetAuthenticationTypeAsync() =>
            await this.fingerprint.GetAuthenticationTypeAsync();
        
        public async ValueTask<FingerprintAvailability> GetFingerprintAvailabilityAsync() =>
            await this.fingerprint.GetAvailabilityAsync(false);
    }
}
