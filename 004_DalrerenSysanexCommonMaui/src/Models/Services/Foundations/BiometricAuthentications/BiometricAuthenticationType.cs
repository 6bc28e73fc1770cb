/*
 * Kind of biometric method: None, Unknown, Fingerprint or Face.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications
{
    public enum BiometricAuthenticationType
    {
        None,
        Unknown,
        Fingerprint,
        Face
    }
}
