/*
 * Wraps a cloud authentication API for one client device: each public operation validates its
 * request and calls the cloud API broker. Sign-in also stores the returned tokens in secure
 * storage under the device's client id and mirrors the cloud user into local storage. Every public
 * ValueTask operation runs through one of two TryCatch wrappers, which turn validation, network
 * and dependency failures into the service's own exception types. Request checks are built from
 * IsInvalid rules that Validate gathers into a single InvalidAuthenticationException. The access
 * token is held on the CloudApiConfiguration: sign-in sets it and SignOut clears it along with the
 * stored credential.
 */
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xeptions;

namespace Dalreren.Sysanex.Common.Services.Foundations.Authentications
{
    internal class CloudAuthenticationService : ICloudAuthenticationService
    {
        /// <summary>
        /// The configuration is the one mutable piece of state here: its AccessToken is written on
        /// sign-in and set to null on sign-out.
        /// </summary>
        private readonly ICloudApiBroker cloudApiBroker;
        private readonly ISysaNexStorageBroker storageBroker;
        private readonly ISecureStorageBroker secureStorageBroker;
        private readonly IDeviceInfoBroker deviceInfoBroker;
        private readonly CloudApiConfiguration cloudApiConfiguration;

        /// <summary>
        /// Stores the dependencies without null checks, so a missing broker fails only when an
        /// operation first uses it.
        /// </summary>
        public CloudAuthenticationService(
            ICloudApiBroker cloudApiBroker,
            ISysaNexStorageBroker storageBroker,
            ISecureStorageBroker secureStorageBroker,
            IDeviceInfoBroker deviceInfoBroker,
            CloudApiConfiguration cloudApiConfiguration)
        {
            this.cloudApiBroker = cloudApiBroker;
            this.storageBroker = storageBroker;
            this.secureStorageBroker = secureStorageBroker;
            this.deviceInfoBroker = deviceInfoBroker;
            this.cloudApiConfiguration = cloudApiConfiguration;
        }

        /// <summary>
        /// Signs in, saves the credential for this device and returns the local user record; any
        /// failure surfaces as one of the exception types thrown by TryCatch.
        /// </summary>
        public ValueTask<User> SignInWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            // Runs inside the wrapped lambda, so a failed check becomes an
            // AuthenticationValidationException when the returned task is awaited, and no cloud
            // call is made.
            ValidateOnSignIn(cloudAuthenticationRequest);

            CloudAuthenticationResponse cloudAuthenticationResponse = await this.cloudApiBroker.PostCloudSignInAsync(cloudAuthenticationRequest);

            // The token is assigned before the user-info request is made, so the configuration
            // already holds the new token when GetUserInfoAsync runs.
            this.cloudApiConfiguration.AccessToken = cloudAuthenticationResponse.AccessToken;

            UserInfoResponse userInfoResponse = await this.cloudApiBroker.GetUserInfoAsync();

            // ExpiresIn is read as seconds from now: a response with ExpiresIn 3600 gives an
            // Expires value one hour after this line runs.
            BionicCredential bionicCredential = new BionicCredential
            {
                AccessToken = cloudAuthenticationResponse.AccessToken,
                RefreshToken = cloudAuthenticationResponse.RefreshToken,
                Expires = DateTimeOffset.UtcNow.AddSeconds(cloudAuthenticationResponse.ExpiresIn),
                CurrentUserId = userInfoResponse.UserId,
            };

            // The credential is saved before the user is upserted, so if the upsert throws, the
            // credential stays stored and the device still counts as signed in.
            await this.secureStorageBroker.UpsertBionicCredentialAsync(bionicCredential, this.deviceInfoBroker.GetCurrentClientId());

            return await UpsertUserAsync(userInfoResponse);
        });

        /// <summary>
        /// Registration only forwards the validated request; nothing is stored locally and no token
        /// is set.
        /// </summary>
        public ValueTask RegisterWithCloudAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnRegister(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudRegistrationAsync(cloudAuthenticationRequest);
        });

        /// <summary>
        /// Like the other request-only operations below, this validates the fields its call needs
        /// and then forwards the request unchanged to the matching cloud endpoint.
        /// </summary>
        public ValueTask ResendRegisterEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnResendRegisterEmail(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudResendRegistrationEmailAsync(cloudAuthenticationRequest);
        });

        public ValueTask ConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnConfirmEmail(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudConfirmEmailAsync(cloudAuthenticationRequest);
        });

        public ValueTask SendForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnSendForgotPassword(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudForgotPasswordAsync(cloudAuthenticationRequest);
        });

        public ValueTask ResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnResetPassword(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudResetPasswordAsync(cloudAuthenticationRequest);
        });

        public ValueTask VerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest) =>
        TryCatch(async () =>
        {
            ValidateOnVerifyResetPasswordToken(cloudAuthenticationRequest);

            await this.cloudApiBroker.PostCloudVerifyResetPasswordTokenAsync(cloudAuthenticationRequest);
        });

        /// <summary>
        /// Returns whatever secure storage holds for this device's client id, with no expiry check.
        /// </summary>
        public ValueTask<BionicCredential> RetrieveBionicCredentialAsync() =>
        TryCatch(async () =>
        {
            string currentClientId = this.deviceInfoBroker.GetCurrentClientId();

            return await this.secureStorageBroker.SelectBionicCredentialAsync(currentClientId).ConfigureAwait(false);
        });

        /// <summary>
        /// Signed in means that a stored credential exists and is still valid for more than ten
        /// minutes. The access token on the configuration is not consulted.
        /// </summary>
        public ValueTask<bool> VerifySignedIn() => TryCatch(async () =>
        {
            string currentClientId = this.deviceInfoBroker.GetCurrentClientId();

            BionicCredential credential = await this.secureStorageBroker.SelectBionicCredentialAsync(currentClientId).ConfigureAwait(false);

            // With no stored credential, the lifted comparison of null is false. An expiry five
            // minutes away also gives false, and one an hour away gives true.
            return credential?.Expires > DateTimeOffset.UtcNow.AddMinutes(10);
        });

        /// <summary>
        /// Not wrapped in TryCatch, so storage exceptions reach the caller as they are. The
        /// credential is removed first, then the in-memory token is cleared.
        /// </summary>
        public void SignOut()
        {
            this.secureStorageBroker.EnsureBionicCredentialRemoved(this.deviceInfoBroker.GetCurrentClientId());
            this.cloudApiConfiguration.AccessToken = null;
        }

        /// <summary>
        /// Resolves the signed-in user from the stored credential's user id, and falls back to the
        /// cloud only when no local copy exists.
        /// </summary>
        public ValueTask<User> GetCurrentUserAsync() =>
        TryCatch(async () =>
        {
            // If no credential is stored, reading CurrentUserId on the next line throws a
            // NullReferenceException. The general catch in TryCatch reports that as an
            // AuthenticationServiceException.
            BionicCredential credential = await this.secureStorageBroker.SelectBionicCredentialAsync(this.deviceInfoBroker.GetCurrentClientId()).ConfigureAwait(false);

            User currentUser = await this.storageBroker.SelectUserByIdAsync(credential.CurrentUserId).ConfigureAwait(false);

            if (currentUser is null)
            {
                // The fallback fetches the user from the cloud and stores it locally, so the next
                // call finds the local copy.
                UserInfoResponse userInfoResponse = await this.cloudApiBroker.GetUserInfoAsync().ConfigureAwait(false);
                currentUser = await this.UpsertUserAsync(userInfoResponse);
            }

            return currentUser;
        });

        /// <summary>
        /// Inserts or updates the local copy of the cloud user, keyed by the cloud user id. Email,
        /// name, permissions and roles are always overwritten from the response, so the cloud is the
        /// source for these fields.
        /// </summary>
        private async Task<User> UpsertUserAsync(UserInfoResponse userInfoResponse)
        {
            User existingOrNewUser = await this.storageBroker.SelectUserByIdAsync(userInfoResponse.UserId);

            // Splits on the first space only, into at most two parts. "Ada Lovelace King" gives
            // First "Ada" and Last "Lovelace King". "Ada" gives a single part, so Last becomes
            // empty. A leading space gives an empty First.
            string[] splitNameInfo = userInfoResponse.Name.Split(new char[] { ' ' }, 2);

            if (existingOrNewUser is null)
            {
                existingOrNewUser = new User
                {
                    Id = userInfoResponse.UserId,
                    Email = userInfoResponse.Email,
                    First = splitNameInfo[0],
                    Last = splitNameInfo.Length > 1 ? splitNameInfo[1] : string.Empty,
                    Permissions = userInfoResponse.Permissions.ToArray(),
                    Roles = userInfoResponse.Roles.ToArray()
                };

                await this.storageBroker.InsertUserAsync(existingOrNewUser);
            }
            else
            {
                existingOrNewUser.Email = userInfoResponse.Email;
                existingOrNewUser.First = splitNameInfo[0];
                existingOrNewUser.Last = splitNameInfo.Length > 1 ? splitNameInfo[1] : string.Empty;
                existingOrNewUser.Permissions = userInfoResponse.Permissions.ToArray();
                existingOrNewUser.Roles = userInfoResponse.Roles.ToArray();

                await this.storageBroker.UpdateUserAsync(existingOrNewUser);
            }

            return existingOrNewUser;
        }

        /// <summary>
        /// Catch clauses are tried in order, so the two validation exceptions and the filtered
        /// network case are matched before the broader Xeption and Exception clauses. Reordering
        /// them would change which wrapper a caller receives.
        /// </summary>
        private static async ValueTask TryCatch(ReturningNothingFunction returningNothingFunction)
        {
            try
            {
                // ConfigureAwait(false) means the code after the await need not resume on the
                // caller's context.
                await returningNothingFunction().ConfigureAwait(false);
            }
            catch (NullAuthenticationException nullAuthenticationException)
            {
                // Request validation failures are reported as AuthenticationValidationException,
                // with the original exception as the inner exception.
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
                var noInternetConnectionException = new NoInternetConnectionException();
                throw new AuthenticationDependencyValidationException(noInternetConnectionException);
            }
            catch (Xeption xeptionDependency)
            {
                throw new AuthenticationDependencyValidationException(xeptionDependency);
            }
            catch (Exception exception)
            {
                var failedAuthenticationServiceException = new FailedAuthenticationServiceException(exception);

                throw new AuthenticationServiceException(failedAuthenticationServiceException);
            }
        }

        /// <summary>
        /// Same mapping as the non-generic wrapper, for operations that return a value.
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
                var noInternetConnectionException = new NoInternetConnectionException();
                throw new AuthenticationDependencyValidationException(noInternetConnectionException);
            }
            catch (Xeption xeptionDependency)
            {
                throw new AuthenticationDependencyValidationException(xeptionDependency);
            }
            catch (Exception exception)
            {
                var failedAuthenticationServiceException = new FailedAuthenticationServiceException(exception);

                throw new AuthenticationServiceException(failedAuthenticationServiceException);
            }
        }

        /// <summary>
        /// Each ValidateOn method runs two Validate passes. The first checks the request itself for
        /// null. The second reads its properties, which would throw a NullReferenceException on a
        /// null request, so it must come after.
        /// </summary>
        private static void ValidateOnRegister(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            // Every rule is evaluated when these tuples are built, so one pass reports every blank
            // field together rather than stopping at the first.
            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Password, nameof(CloudAuthenticationRequest.Password)), Parameter: nameof(CloudAuthenticationRequest.Password)),
                (Rule: IsInvalid(cloudAuthenticationRequest.FirstName, nameof(CloudAuthenticationRequest.FirstName)), Parameter: nameof(CloudAuthenticationRequest.FirstName)),
                (Rule: IsInvalid(cloudAuthenticationRequest.LastName, nameof(CloudAuthenticationRequest.LastName)), Parameter: nameof(CloudAuthenticationRequest.LastName)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Country, nameof(CloudAuthenticationRequest.Country)), Parameter: nameof(CloudAuthenticationRequest.Country)),
                (Rule: IsInvalid(cloudAuthenticationRequest.CustomerNumber, nameof(CloudAuthenticationRequest.CustomerNumber)), Parameter: nameof(CloudAuthenticationRequest.CustomerNumber)),
                (Rule: IsInvalid(cloudAuthenticationRequest.LanguageId, nameof(CloudAuthenticationRequest.LanguageId)), Parameter: nameof(CloudAuthenticationRequest.LanguageId)));
        }

        private static void ValidateOnResendRegisterEmail(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.LanguageId, nameof(CloudAuthenticationRequest.LanguageId)), Parameter: nameof(CloudAuthenticationRequest.LanguageId)));
        }

        private static void ValidateOnConfirmEmail(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Code, nameof(CloudAuthenticationRequest.Code)), Parameter: nameof(CloudAuthenticationRequest.Code)));
        }

        /// <summary>
        /// Sign-in reports a null request under the key "CloudAuthentication", not the type name
        /// used by the other validators.
        /// </summary>
        private static void ValidateOnSignIn(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, "CloudAuthentication"), Parameter: "CloudAuthentication"));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Password, nameof(CloudAuthenticationRequest.Password)), Parameter: nameof(CloudAuthenticationRequest.Password)));
        }

        private static void ValidateOnSendForgotPassword(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.LanguageId, nameof(CloudAuthenticationRequest.LanguageId)), Parameter: nameof(CloudAuthenticationRequest.LanguageId)));
        }

        /// <summary>
        /// A password reset needs the email, the code received and the new password; the verify
        /// step below needs only the email and code.
        /// </summary>
        private static void ValidateOnResetPassword(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Code, nameof(CloudAuthenticationRequest.Code)), Parameter: nameof(CloudAuthenticationRequest.Code)),
                (Rule: IsInvalid(cloudAuthenticationRequest.NewPassword, nameof(CloudAuthenticationRequest.NewPassword)), Parameter: nameof(CloudAuthenticationRequest.NewPassword)));
        }

        private static void ValidateOnVerifyResetPasswordToken(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.Email, nameof(CloudAuthenticationRequest.Email)), Parameter: nameof(CloudAuthenticationRequest.Email)),
                (Rule: IsInvalid(cloudAuthenticationRequest.Code, nameof(CloudAuthenticationRequest.Code)), Parameter: nameof(CloudAuthenticationRequest.Code)));
        }


        /// <summary>
        /// Unlike the others, this checks only the refresh token, not the email.
        /// </summary>
        private static void ValidateOnRefreshToken(CloudAuthenticationRequest cloudAuthenticationRequest)
        {
            Validate((Rule: IsInvalid(cloudAuthenticationRequest, nameof(CloudAuthenticationRequest)), Parameter: nameof(CloudAuthenticationRequest)));

            Validate(
                (Rule: IsInvalid(cloudAuthenticationRequest.RefreshToken, nameof(CloudAuthenticationRequest.RefreshToken)), Parameter: nameof(CloudAuthenticationRequest.RefreshToken)));
        }

        /// <summary>
        /// Chosen for arguments not statically typed as string. It only tests for null, and the
        /// message names the parameter, e.g. "Email is required".
        /// </summary>
        private static dynamic IsInvalid(object @object, string paramName) => new
        {
            Condition = @object == null,
            Message = paramName + " is required"
        };

        /// <summary>
        /// Blank text fails too: null, "" and "   " all set Condition to true.
        /// </summary>
        private static dynamic IsInvalid(string text, string paramName) => new
        {
            Condition = string.IsNullOrWhiteSpace(text),
            Message = paramName + " is required"
        };

        /// <summary>
        /// Each failed rule adds its message under its parameter name. The exception is thrown only
        /// after every rule has been checked, and only if at least one entry was added.
        /// </summary>
        private static void Validate(params (dynamic Rule, string Parameter)[] validations)
        {
            var invalidAuthenticationException = new InvalidAuthenticationException();

            foreach ((dynamic rule, string parameter) in validations)
            {
                // Rules are anonymous objects typed as dynamic, so Condition and Message are bound
                // at run time.
                if (rule.Condition)
                {
                    invalidAuthenticationException.UpsertDataList(
                        key: parameter,
                        value: rule.Message);
                }
            }

            invalidAuthenticationException.ThrowIfContainsErrors();
        }

        /// <summary>
        /// These delegate types let the async lambdas of the public methods be passed to the
        /// matching TryCatch overload.
        /// </summary>
        private delegate ValueTask<T> ReturningCloudAuthenticationFunction<T>();
        private delegate ValueTask ReturningNothingFunction();
    }
}
