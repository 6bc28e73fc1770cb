/*
 * Availability state of biometric sign-in; Unknown is the zero default value.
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
}
