/*
 * Keeps the shared API access token current by reading the device's stored credential and renewing
 * it when it is within ten minutes of expiry. The credential is kept in secure storage under the
 * current client ID, and the token is copied into the shared CloudApiConfiguration so that later
 * API calls use it. Renewal has two paths: when ApiV1 is set it signs in again with the stored
 * user name and password, and otherwise it exchanges the refresh token. A one-slot semaphore lets
 * only one caller renew at a time. Callers that were waiting read storage again before deciding
 * whether to renew.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Services.Foundations.AccessTokens
{
	internal class AccessTokenService : IAccessTokenService
	{
		private readonly ICloudApiBroker cloudApiBroker;
		private readonly ISecureStorageBroker secureStorageBroker;
		private readonly IDeviceInfoBroker deviceInfoBroker;
		private readonly CloudApiConfiguration cloudApiConfiguration;
		private readonly ILogger<AccessTokenService> logger;
		/// <summary>
		/// Allows one renewal at a time across all callers of this instance: the initial and
		/// maximum counts are both 1.
		/// </summary>
		private readonly SemaphoreSlim refreshLock;

		public AccessTokenService(
			ICloudApiBroker cloudApiBroker,
			ISecureStorageBroker secureStorageBroker,
			IDeviceInfoBroker deviceInfoBroker,
			CloudApiConfiguration cloudApiConfiguration,
			ILogger<AccessTokenService> logger)
		{
			this.cloudApiBroker = cloudApiBroker;
			this.secureStorageBroker = secureStorageBroker;
			this.deviceInfoBroker = deviceInfoBroker;
			this.cloudApiConfiguration = cloudApiConfiguration;
			this.logger = logger;
			this.refreshLock = new SemaphoreSlim(1, 1);
		}

		public async Task UpdateAccessTokenIfExpiredAsync(CancellationToken cancellationToken)
		{
			this.logger.LogInformation("Updating access token if expired...");

			string clientId = this.deviceInfoBroker.GetCurrentClientId();
			BionicCredential bionicCredential = await this.secureStorageBroker
				.SelectBionicCredentialAsync(clientId)
				.ConfigureAwait(false);

			// The configuration gets the stored token even on the fast path, so the in-memory
			// token matches storage whether or not a renewal follows.
			this.cloudApiConfiguration.AccessToken = bionicCredential.AccessToken;

			if (CredentialsNotExpiring(bionicCredential))
			{
				this.logger.LogInformation("Access token is not expiring, no need to refresh.");
				return;
			}

			// The cancellation token applies only to this wait; storage and network calls made
			// afterwards ignore it.
			await this.refreshLock.WaitAsync(cancellationToken)
				.ConfigureAwait(false);

			try
			{
				this.logger.LogInformation("Access token is expiring, refreshing...");

				// Double-check if another thread already updated the credentials
				BionicCredential currentCredentials = await this.secureStorageBroker
					.SelectBionicCredentialAsync(clientId)
					.ConfigureAwait(false);

				// A caller that waited behind a successful renewal sees the new expiry here and
				// returns without a second network call.
				if (CredentialsNotExpiring(currentCredentials))
				{
					this.logger.LogInformation("Access token was refreshed by another thread, no need to refresh again.");
					return;
				}

				// A V1 renewal is a full sign-in, so the resulting credential has no refresh
				// token, while a non-V1 renewal does not carry over the user name or password.
				currentCredentials = this.cloudApiConfiguration.ApiV1
					? await RefreshV1TokenAsync(currentCredentials).ConfigureAwait(false)
					: await RefreshTokenAsync(currentCredentials).ConfigureAwait(false);

				this.logger.LogInformation("Access token refreshed successfully.");

				// The new credential is written to storage before the configuration is updated, so
				// the next caller's check reads the renewed expiry.
				await this.secureStorageBroker
					.UpsertBionicCredentialAsync(currentCredentials, clientId)
					.ConfigureAwait(false);

				this.cloudApiConfiguration.AccessToken = currentCredentials.AccessToken;
			}
			finally
			{
				this.refreshLock.Release();
			}
		}

		public void RemoveStoredCredentials() =>
			this.secureStorageBroker.EnsureBionicCredentialRemoved(
				this.deviceInfoBroker.GetCurrentClientId());

		/// <summary>
		/// Renewal starts ten minutes early. With Expires at now plus 15 minutes the check is true
		/// and no renewal happens; at now plus 5 minutes it is false and the token is renewed.
		/// </summary>
		private static bool CredentialsNotExpiring(BionicCredential credential) =>
			credential.Expires > DateTimeOffset.UtcNow.AddMinutes(10);

		private async Task<BionicCredential> RefreshTokenAsync(BionicCredential bionicCredential)
		{
			CloudAuthenticationRequest credentials = new CloudAuthenticationRequest
			{
				RefreshToken = bionicCredential.RefreshToken
			};

			CloudAuthenticationResponse authenticationResponse = await this.cloudApiBroker
				.PostCloudRefreshTokenAsync(credentials)
				.ConfigureAwait(false);

			// Expires is taken from the local clock. ExpiresIn = 3600 gives one hour from now, and
			// CurrentUserId is copied from the old credential.
			return new BionicCredential
			{
				AccessToken = authenticationResponse.AccessToken,
				RefreshToken = authenticationResponse.RefreshToken,
				Expires = DateTimeOffset.UtcNow.AddSeconds(authenticationResponse.ExpiresIn),
				CurrentUserId = bionicCredential.CurrentUserId
			};
		}
		private async Task<BionicCredential> RefreshV1TokenAsync(BionicCredential bionicCredential)
		{
			CloudAuthenticationRequest credentials = new CloudAuthenticationRequest
			{
				UserName = bionicCredential.UserName,
				Password = bionicCredential.Password,
			};

			CloudAuthenticationResponseV1 authenticationResponse = await this.cloudApiBroker
				.PostCloudSignInV1Async(credentials)
				.ConfigureAwait(false);

			// Seconds_ttl sets the expiry the same way ExpiresIn does on the other path, and the
			// stored user name and password are kept for the next re-sign-in.
			return new BionicCredential
			{
				AccessToken = authenticationResponse.Api_key,
				UserName = bionicCredential.UserName,
				Password = bionicCredential.Password,
				Expires = DateTimeOffset.UtcNow.AddSeconds(authenticationResponse.Seconds_ttl),
				CurrentUserId = bionicCredential.CurrentUserId
			};
		}
	}
}
