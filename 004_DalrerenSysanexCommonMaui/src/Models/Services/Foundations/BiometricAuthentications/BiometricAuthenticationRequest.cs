/*
 * Holds the texts for a biometric prompt, and all four strings are required, so every object
 * initializer must set each one.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications
{
    public class BiometricAuthenticationRequest
    {
        public required string Title { get; set; }
        public required string Reason { get; set; }
        public required string FallbackTitle { get; set; }
        public required string CancelTitle { get; set; }
    }
}
