/*
 * Internal token contract: clear stored credentials, or refresh the access token if it has
 * expired.
 */
namespace Dalreren.Sysanex.Common.Services.Foundations.AccessTokens;

internal interface IAccessTokenService
{
    void RemoveStoredCredentials();

    Task UpdateAccessTokenIfExpiredAsync(CancellationToken cancellationToken);
}
