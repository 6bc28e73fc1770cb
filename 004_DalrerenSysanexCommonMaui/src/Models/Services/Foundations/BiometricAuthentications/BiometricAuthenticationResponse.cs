/*
 * Mutable data holder for a biometric check: whether the user authenticated, the screen-lock
 * state, the biometric type and its availability.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

public class BiometricAuthenticationResponse
{
    public bool IsAuthenticated { get; set; }
    public bool IsScreenlocked { get; set; }
    public BiometricAuthenticationType Type { get; set; }
    public BiometricAuthenticationAvailability Availability { get; set; }
}
