/*
 * Signs a device in against the V1 cloud API. It validates the user name and password, posts them,
 * and saves the returned API key, credentials and expiry in secure storage under the current
 * client ID. It also puts the key into the shared CloudApiConfiguration and inserts or updates the
 * local user record. VerifySignedIn, GetCurrentUserAsync and SignOut work on that same stored
 * credential. Registration, email and password-reset operations throw NotSupportedException. The
 * async operations go through TryCatch, which turns validation errors, connectivity failures,
 * Xeption errors and all other exceptions into the service's authentication exception types.
 */
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Xeptions;

namespace Dalreren.Sysanex.Common.Services.Foundations.Authentications
{
	internal class CloudAuthenticationServiceV1 : ICloudAuthenticationService
	{
		/// <summary>
		/// These two shapes let TryCatch wrap lambdas that either return a value or return nothing,
		/// with the same exception mapping for both.
		/// </summary>
		private delegate ValueTask<T> ReturningCloudAuthenticationFunction<T>();
		private delegate ValueTask ReturningNothingFunction();

		private readonly ICloudApiBroker cloudApiBroker;
		private readonly ISysaNexStorageBroker storageBroker;
		private readonly ISecureStorageBroker secureStorageBroker;
		private readonly IDeviceInfoBroker deviceInfoBroker;
		private readonly CloudApiConfiguration cloudApiConfiguration;

		public CloudAuthenticationServiceV1(ICloudApiBroker cloudApiBroker, ISysaNexStorageBroker storageBroker, ISecureStorageBroker secureStorageBroker, IDeviceInfoBroker deviceInfoBroker, CloudApiConfiguration cloudApiConfiguration)
		{
			this.cloudApiBroker = cloudApiBroker;
			this.storageBroker = storageBroker;
			this.secureStorageBroker = secureStorageBroker;
			this.deviceInfoBroker = deviceInfoBroker;
			this.cloudApiConfiguration = cloudApiConfiguration;
		}

		public ValueTask<User> SignInWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
		TryCatch(async () =>
		{
			// Validation runs before any network call, so a missing request or a blank user name
			// or password never reaches the broker.
			ValidateOnSignIn(cloudAuthenticationRequest);

			CloudAuthenticationResponseV1 cloudAuthenticationResponse =
				await this.cloudApiBroker.PostCloudSignInV1Async(cloudAuthenticationRequest);

			// CurrentUserId comes from the sign-in response, and GetCurrentUserAsync later uses it
			// to find the local user. The password is stored so that AccessTokenService can sign
			// in again when the key nears expiry.
			BionicCredential bionicCredential = new BionicCredential
			{
				AccessToken = cloudAuthenticationResponse.Api_key,
				UserName = cloudAuthenticationRequest.UserName,
				Password = cloudAuthenticationRequest.Password,
				Expires = DateTimeOffset.UtcNow.AddSeconds(cloudAuthenticationResponse.Seconds_ttl),
				CurrentUserId = cloudAuthenticationResponse.User.Id
			};

			await this.secureStorageBroker.UpsertBionicCredentialAsync(
			bionicCredential, this.deviceInfoBroker.GetCurrentClientId());

			this.cloudApiConfiguration.AccessToken = cloudAuthenticationResponse.Api_key;

			return await UpsertUserAsync(cloudAuthenticationResponse.User);
		});

		/// <summary>
		/// These members throw as soon as they are called, without going through TryCatch, so
		/// callers get a bare NotSupportedException rather than a mapped authentication exception.
		/// </summary>
		public ValueTask RegisterWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask ResendRegisterEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask ConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask SendForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask ResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask VerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
			throw new NotSupportedException();

		public ValueTask<BionicCredential> RetrieveBionicCredentialAsync() =>
			throw new NotSupportedException();

		public ValueTask<bool> VerifySignedIn() =>
			TryCatch(async () =>
			{
				var clientId = this.deviceInfoBroker.GetCurrentClientId();
				var bionicCredential = await this.secureStorageBroker.SelectBionicCredentialAsync(clientId)
					.ConfigureAwait(false);

				// Only the presence of a stored credential is checked; an expired credential still
				// counts as signed in.
				return bionicCredential is not null;
			});

		/// <summary>
		/// Runs outside TryCatch, so any storage exception reaches the caller unmapped. Clearing
		/// AccessToken stops later API calls from sending the old key.
		/// </summary>
		public void SignOut()
		{
			this.secureStorageBroker.EnsureBionicCredentialRemoved(this.deviceInfoBroker.GetCurrentClientId());
			this.cloudApiConfiguration.AccessToken = null;
		}

		public ValueTask<User> GetCurrentUserAsync() =>
			TryCatch(async () =>
			{
				BionicCredential credential = await this.secureStorageBroker.SelectBionicCredentialAsync(
					this.deviceInfoBroker.GetCurrentClientId()).ConfigureAwait(false);

				return await this.storageBroker.SelectUserByIdAsync(credential.CurrentUserId)
					.ConfigureAwait(false);
			});


		/// <summary>
		/// The cloud user is matched to a local user by Id. A new record is inserted, or the
		/// existing one has its email, names and roles overwritten. Roles become the RoleId of each
		/// UserRoles entry; for example, entries with RoleId 2 and 5 give Roles [2, 5].
		/// </summary>
		private async Task<User> UpsertUserAsync(LegacyUser user)
		{
			User existingOrNewUser = await this.storageBroker.SelectUserByIdAsync(user.Id);

			if (existingOrNewUser is null)
			{
				existingOrNewUser = new()
				{
					Id = user.Id,
					Email = user.Email,
					First = user.First,
					Last = user.Last,
					Roles = user.UserRoles.Select(ur => ur.RoleId).ToArray()
				};

				await this.storageBroker.InsertUserAsync(existingOrNewUser);
			}
			else
			{
				existingOrNewUser.Email = user.Email;
				existingOrNewUser.First = user.First;
				existingOrNewUser.Last = user.Last;
				existingOrNewUser.Roles = user.UserRoles.Select(ur => ur.RoleId).ToArray();

				await this.storageBroker.UpdateUserAsync(existingOrNewUser);
			}

			return existingOrNewUser;
		}

		private static async ValueTask TryCatch(ReturningNothingFunction returningNothingFunction)
		{
			try
			{
				await returningNothingFunction().ConfigureAwait(false);
			}
			catch (NullAuthenticationException nullAuthenticationException)
			{
				throw new AuthenticationValidationException(nullAuthenticationException);
			}
			catch (InvalidAuthenticationException invalidAuthenticationException)
			{
				throw new AuthenticationValidationException(invalidAuthenticationException);
			}
			catch (HttpRequestException httpRequestException)
				when (httpRequestException.Message.Contains("internet", StringComparison.CurrentCultureIgnoreCase) ||
					  httpRequestException.Message.Contains("host", StringComparison.CurrentCultureIgnoreCase))
			{
				throw new AuthenticationDependencyValidationException(new NoInternetConnectionException());
			}
			catch (Xeption xeption)
			{
				throw new AuthenticationDependencyValidationException(xeption);
			}
			catch (Exception exception)
			{
				throw new AuthenticationServiceException(new FailedAuthenticationServiceException(exception));
			}
		}

		/// <summary>
		/// The catch clauses run in order. A validation exception becomes
		/// AuthenticationValidationException. An HttpRequestException whose message contains
		/// "internet" or "host", in any letter case, becomes a dependency validation error wrapping
		/// NoInternetConnectionException. Any other HttpRequestException falls through to the final
		/// catch and becomes AuthenticationServiceException, unless it is a Xeption, which becomes
		/// a dependency validation error.
		/// </summary>
		private static async ValueTask<T> TryCatch<T>(ReturningCloudAuthenticationFunction<T> returningCloudAuthenticationFunction)
		{
			try
			{
				return await returningCloudAuthenticationFunction().ConfigureAwait(false);
			}
			catch (NullAuthenticationException nullAuthenticationException)
			{
				throw new AuthenticationValidationException(nullAuthenticationException);
			}
			catch (InvalidAuthenticationException invalidAuthenticationException)
			{
				throw new AuthenticationValidationException(invalidAuthenticationException);
			}
			catch (HttpRequestException httpRequestException)
				when (httpRequestException.Message.Contains("internet", StringComparison.CurrentCultureIgnoreCase) ||
					  httpRequestException.Message.Contains("host", StringComparison.CurrentCultureIgnoreCase))
			{
				throw new AuthenticationDependencyValidationException(new NoInternetConnectionException());
			}
			catch (Xeption xeption)
			{
				throw new AuthenticationDependencyValidationException(xeption);
			}
			catch (Exception exception)
			{
				throw new AuthenticationServiceException(new FailedAuthenticationServiceException(exception));
			}
		}

		private static void ValidateOnSignIn(CloudAuthenticationRequest cloudAuthenticationRequest)
		{
			// The null check on the whole request runs as a separate Validate call and throws
			// first. Without it, the next call would read UserName from a null request.
			Validate(
				(Rule: IsInvalid(
					(object)cloudAuthenticationRequest,
					"CloudAuthentication"),
					Parameter: "CloudAuthentication"));

			// Both fields are checked before anything is thrown, so a blank user name and a
			// whitespace-only password produce one exception with two entries.
			Validate(
				(Rule: IsInvalid(
					cloudAuthenticationRequest.UserName,
					nameof(CloudAuthenticationRequest.UserName)),
					Parameter: nameof(CloudAuthenticationRequest.UserName)),

				(Rule: IsInvalid(
					cloudAuthenticationRequest.Password,
					nameof(CloudAuthenticationRequest.Password)),
					Parameter: nameof(CloudAuthenticationRequest.Password))
			);
		}

		/// <summary>
		/// The cast to object in ValidateOnSignIn selects this overload, which checks only for
		/// null; the string overload also rejects empty and whitespace-only text.
		/// </summary>
		private static dynamic IsInvalid(object @object, string paramName) => new
		{
			Condition = @object == null,
			Message = $"{paramName} is required"
		};

		private static dynamic IsInvalid(string text, string paramName) => new
		{
			Condition = string.IsNullOrWhiteSpace(text),
			Message = $"{paramName} is required"
		};

		/// <summary>
		/// Each failing rule adds its message under its parameter name, and nothing is thrown until
		/// every rule has been checked. If no rule fails, the exception is never thrown.
		/// </summary>
		private static void Validate(params (dynamic Rule, string Parameter)[] validations)
		{
			InvalidAuthenticationException invalidAuthenticationException = new InvalidAuthenticationException();

			foreach ((dynamic rule, string parameter) in validations)
			{
				if (rule.Condition)
				{
					invalidAuthenticationException.UpsertDataList(
						key: parameter,
						value: rule.Message);
				}
			}

			invalidAuthenticationException.ThrowIfContainsErrors();
		}
	}
}
