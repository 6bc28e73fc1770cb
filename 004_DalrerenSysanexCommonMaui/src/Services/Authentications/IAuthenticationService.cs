/*
 * Public authentication API covering cloud login, registration with a resend of its email, and
 * customer-number validation. It also covers a forgot-password set of operations: sending to an
 * email, verifying a code and resetting with a new password. Most operations return an
 * AuthenticationResult. LogOut is synchronous and takes an optional route, while
 * VerifySignedInAsync and GetCurrentUserAsync query session state.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Maui.Models.Services.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Maui.Services.Authentications;

public interface IAuthenticationService
{
    Task<AuthenticationResult> ValidateCustomerNumberAync(CloudAuthentication cloudAuthentication);
    Task<AuthenticationResult> SendForgotPasswordToEmailAsync(string email);
    Task<AuthenticationResult> VerifyResetPasswordTokenAsync(string email, string code);
    void LogOut(string? route = null);
    Task<AuthenticationResult> LoginWithCloudAsync(string email, string password);
    Task<AuthenticationResult> ResetPasswordAsync(string email, string code, string newPassword);
    Task<bool> VerifySignedInAsync();
    Task<Dalreren.Sysanex.Common.Models.User> GetCurrentUserAsync();
    Task<AuthenticationResult> RegisterAsync(
        string email,
        string password,
        string firstName,
        string lastName,
        string customerNumber,
        string id);
    Task<AuthenticationResult> ResendRegisterEmailAsync(string email);
}
