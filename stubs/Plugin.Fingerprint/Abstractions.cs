// Stand-in for Plugin.Fingerprint.Abstractions (package not served here): the biometric
// interface, request and result types the project uses.
namespace Plugin.Fingerprint.Abstractions;

public enum FingerprintAvailability { Unknown, Available, NoSensor, NoFingerprint, Denied }

public enum AuthenticationType { None, Fingerprint, Face }

/// <summary>
/// This status set is shorter than the plugin's, which also reports cases such as
/// FallbackRequested, TooManyAttempts and UnknownError.
/// </summary>
public enum FingerprintAuthenticationResultStatus { Succeeded, Failed, Canceled, NotAvailable, Denied }

public class AuthenticationRequestConfiguration
{
    public AuthenticationRequestConfiguration(string? title, string? reason)
    {
        Title = title;
        Reason = reason;
    }

    public string? Title { get; }
    public string? Reason { get; }
    public string? CancelTitle { get; set; }
    public string? FallbackTitle { get; set; }
    public bool AllowAlternativeAuthentication { get; set; }
}

public class FingerprintAuthenticationResult
{
    public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    public FingerprintAuthenticationResultStatus Status { get; set; }
}

public interface IFingerprint
{
    Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
    Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
    Task<AuthenticationType> GetAuthenticationTypeAsync();
    Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
}
