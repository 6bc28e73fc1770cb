/*
 * Declares the sign-in, registration, email confirmation, password recovery, current-user and
 * sign-out operations offered to callers. The seven account operations each take a
 * CloudAuthentication. Only AuthenticateAsync and GetCurrentUserAsync return a User, and SignOut
 * is the one synchronous member.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Clients.Authentications;

public interface IAuthenticationClient
{
    ValueTask<User> AuthenticateAsync(CloudAuthentication cloudAuthentication);

    ValueTask RegisterAsync(CloudAuthentication cloudAuthentication);

    ValueTask ResendRegisterEmailAsync(CloudAuthentication cloudAuthentication);

    ValueTask ConfirmEmailAsync(CloudAuthentication cloudAuthentication);

    ValueTask SendForgotPasswordAsync(CloudAuthentication cloudAuthentication);

    ValueTask ResetPasswordAsync(CloudAuthentication cloudAuthentication);

    ValueTask VerifyResetPasswordTokenAsync(CloudAuthentication cloudAuthentication);

    ValueTask<User> GetCurrentUserAsync();

    ValueTask<bool> VerifySignedIn();

    void SignOut();
}
