// Stand-in for Plugin.Fingerprint's CrossFingerprint (package not served here). This machine has no
// biometric sensor API, so the sensor is described by the environment:
//   PLUGIN_FINGERPRINT_AVAILABILITY  a FingerprintAvailability name (default NoSensor)
//   PLUGIN_FINGERPRINT_TYPE          an AuthenticationType name (default Fingerprint when available, else None)
//   PLUGIN_FINGERPRINT_RESULT        the FingerprintAuthenticationResultStatus a prompt ends with (default Succeeded)
//   PLUGIN_FINGERPRINT_PASSCODE      "true" when the device has a passcode that counts as alternative authentication
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint;

public static class CrossFingerprint
{
    private static readonly Lazy<IFingerprint> Implementation = new(() => new EnvironmentFingerprint());

    public static IFingerprint Current => Implementation.Value;
}

internal sealed class EnvironmentFingerprint : IFingerprint
{
    private static T Read<T>(string name, T fallback) where T : struct, Enum =>
        Enum.TryParse(Environment.GetEnvironmentVariable(name), true, out T value) ? value : fallback;

    private static bool HasPasscode =>
        bool.TryParse(Environment.GetEnvironmentVariable("PLUGIN_FINGERPRINT_PASSCODE"), out var value) && value;

    public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
    {
        var availability = Read("PLUGIN_FINGERPRINT_AVAILABILITY", FingerprintAvailability.NoSensor);
        // A device passcode stands in for a missing or unenrolled sensor when alternatives are allowed.
        if (allowAlternativeAuthentication && HasPasscode && availability is FingerprintAvailability.NoSensor or FingerprintAvailability.NoFingerprint)
            availability = FingerprintAvailability.Available;
        return Task.FromResult(availability);
    }

    public async Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) =>
        await GetAvailabilityAsync(allowAlternativeAuthentication) == FingerprintAvailability.Available;

    public async Task<AuthenticationType> GetAuthenticationTypeAsync() =>
        Read("PLUGIN_FINGERPRINT_TYPE", await IsAvailableAsync() ? AuthenticationType.Fingerprint : AuthenticationType.None);

    public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
    {
        ArgumentNullException.ThrowIfNull(authRequestConfig);
        var availability = await GetAvailabilityAsync(authRequestConfig.AllowAlternativeAuthentication);
        if (availability != FingerprintAvailability.Available)
            return new() { Status = availability == FingerprintAvailability.Denied ? FingerprintAuthenticationResultStatus.Denied : FingerprintAuthenticationResultStatus.NotAvailable };

        return new() { Status = Read("PLUGIN_FINGERPRINT_RESULT", FingerprintAuthenticationResultStatus.Succeeded) };
    }
}
