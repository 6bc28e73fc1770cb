/*
 * Text for a biometric prompt: its title, the reason shown, and fallback and cancel labels.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

public class BiometricAuthenticationRequest
{
    public string Title { get; set; }
    public string Reason { get; set; }
    public string FallbackTitle { get; set; }
    public string CancelTitle { get; set; }
}
