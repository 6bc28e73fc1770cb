/*
 * Internal contract for account flows against the cloud. Sign-in returns the user. Registration,
 * resending the email, email confirmation, forgot password, reset and reset-token checks each take
 * the same request type. It also exposes the current user, a stored credential, a signed-in check
 * and a synchronous sign-out.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Services.Foundations.Authentications;

internal interface ICloudAuthenticationService
{
    ValueTask<User> SignInWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask RegisterWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask ResendRegisterEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask ConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask SendForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask ResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask VerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    ValueTask<BionicCredential> RetrieveBionicCredentialAsync();

    ValueTask<bool> VerifySignedIn();

    ValueTask<User> GetCurrentUserAsync();

    void SignOut();
}
