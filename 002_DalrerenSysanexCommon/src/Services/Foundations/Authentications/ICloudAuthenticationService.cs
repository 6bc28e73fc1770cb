/*
 * Internal counterpart of IAuthenticationClient that offers the same account operations. Each
 * takes a CloudAuthenticationRequest instead of a CloudAuthentication, and sign-in and
 * registration carry a WithCloud suffix. It adds RetrieveBionicCredentialAsync, which the client
 * interface lacks.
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

    /// <summary>
    /// Takes no argument, unlike the request-based operations, so the credential must come from
    /// what the service itself holds.
    /// </summary>
    ValueTask<BionicCredential> RetrieveBionicCredentialAsync();

    ValueTask<bool> VerifySignedIn();

    ValueTask<User> GetCurrentUserAsync();

    void SignOut();
}
