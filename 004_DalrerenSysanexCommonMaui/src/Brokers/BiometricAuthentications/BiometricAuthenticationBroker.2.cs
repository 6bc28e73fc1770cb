/*
 * Wraps the shared Plugin.Fingerprint instance so callers can check whether biometrics can be
 * used, read which sensor type the device has, and run an authentication prompt. The prompt is
 * started on the main thread, and its result is passed back to the caller through a task
 * completion source.
 */
using Dalreren.Sysanex.Common.Maui.Ble;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications;

internal class BiometricAuthenticationBroker : IBiometricAuthenticationBroker
{
    private readonly IFingerprint fingerprint;

    public BiometricAuthenticationBroker()
    {
        fingerprint = CrossFingerprint.Current;
    }

    public async Task<bool> IsAvailableAsync()
    {
        // Passing false means a device passcode fallback is not counted, so only biometric
        // hardware decides the answer.
        return await fingerprint.IsAvailableAsync(allowAlternativeAuthentication: false);
    }

    public async Task<FingerprintAuthenticationResult> AuthenticateAsync(
        AuthenticationRequestConfiguration authenticationRequestConfiguration)
    {
        TaskCompletionSource<FingerprintAuthenticationResult> authenticationResultTaskSource =
            new TaskCompletionSource<FingerprintAuthenticationResult>();

        // The prompt has to be shown on the UI thread, and ConfigureAwait(false) lets the caller
        // continue without returning to its original context.
        await MainThread.InvokeOnMainThreadAsync(
            async () =>
            {
                FingerprintAuthenticationResult result = await fingerprint.AuthenticateAsync(
                    authenticationRequestConfiguration);

                authenticationResultTaskSource.SetResult(result);
            }).ConfigureAwait(false);

        FingerprintAuthenticationResult taskResult = await authenticationResultTaskSource.Task;

        return taskResult;
    }

    public async Task<AuthenticationType> GetAuthenticationTypeAsync()
    {
        AuthenticationType authenticationType = await fingerprint.GetAuthenticationTypeAsync();

        return authenticationType;
    }

    public async Task<FingerprintAvailability> GetFingerprintAvailabilityAsync()
    {
        // Uses the same false flag as IsAvailableAsync, so both checks judge availability alike.
        FingerprintAvailability fingerprintAvailability = await fingerprint.GetAvailabilityAsync(
            allowAlternativeAuthentication: false);

        return fingerprintAvailability;
    }
}
