/*
 * Outcome of a biometric check: whether it succeeded, whether the screen is locked, and the
 * biometric type and availability.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

public class BiometricAuthenticationResponse
{
    public bool IsAuthenticated { get; set; }
    public bool IsScreenlocked { get; set; }
    public BiometricAuthenticationType Type { get; set; }
    public BiometricAuthenticationAvailability Availability { get; set; }
}
