/*
 * Holds a biometric authentication request and its response together in one object.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;

public class BiometricAuthentication
{
    public BiometricAuthenticationRequest Request { get; set; }
    public BiometricAuthenticationResponse Response { get; set; }
}
