/*
 * Defines the library's own values for whether biometrics can be used and which kind the device
 * offers, and the first member of each enum is its default.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications
{
    public enum BiometricAuthenticationAvailability
    {
        Unknown,
        Available,
        Denied,
        NotAvailable
    }

    public enum BiometricAuthenticationType
    {
        None,
        Unknown,
        Fingerprint,
        Face
    }
}
