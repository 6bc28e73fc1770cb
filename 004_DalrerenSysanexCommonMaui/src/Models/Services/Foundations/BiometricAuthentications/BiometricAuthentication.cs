/*
 * Pairs a biometric authentication request with its response in one object with settable
 * properties.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications
{
    public class BiometricAuthentication
    {
        public BiometricAuthenticationRequest Request { get; set; }
        public BiometricAuthenticationResponse Response { get; set; }
    }
}
