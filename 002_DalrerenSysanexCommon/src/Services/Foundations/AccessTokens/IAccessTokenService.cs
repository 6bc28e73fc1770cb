/*
 * Internal contract for clearing stored credentials and refreshing an expired access token.
 */
namespace Dalreren.Sysanex.Common.Services.Foundations.AccessTokens;

internal interface IAccessTokenService
{
    void RemoveStoredCredentials();

    Task UpdateAccessTokenIfExpiredAsync(CancellationToken cancellationToken);
}
