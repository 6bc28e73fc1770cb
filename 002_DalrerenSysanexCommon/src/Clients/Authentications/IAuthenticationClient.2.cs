/*
 * Cloud account flows, each taking a CloudAuthentication. Authentication and current-user lookup
 * return a User, while registration, email resend, email confirmation, forgot password, reset and
 * token verification return nothing. Signed-in state is checked with VerifySignedIn, and SignOut
 * is synchronous.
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
    /// <summary>
    /// This check is awaitable and returns a bool, even though its name has no Async suffix.
    /// </summary>
    ValueTask<bool> VerifySignedIn();
    void SignOut();
}
