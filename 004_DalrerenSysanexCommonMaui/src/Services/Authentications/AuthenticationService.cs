/*
 * Turns account actions into CloudAuthentication requests for the authentication client and
 * reports the outcome as an AuthenticationResult. Most methods catch every exception and map its
 * InnerException to an AuthenticationErrorType through MapToErrorType, so callers receive a
 * failure value instead of an exception. The signed-in user is kept on the shared
 * Manager.Instance.CurrentUser: login and GetCurrentUserAsync set it, and LogOut clears it.
 * Requests that trigger emails also carry the current language Id from the localization client.
 */
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Clients.Localizations;
using Dalreren.Sysanex.Common.Maui.Models.Services.Authentications;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Services.Authentications
{
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Performs the remote calls; every account operation below goes through it.
        /// </summary>
        private IAuthenticationClient authenticationClient;
        /// <summary>
        /// Read only for GetCurrentLanguage().Id, which is attached to requests that send emails.
        /// </summary>
        private ILocalizationClient localizationClient;

        public AuthenticationService(
            IAuthenticationClient authenticationClient,
            ILocalizationClient localizationClient)
        {
            this.authenticationClient = authenticationClient;
            this.localizationClient = localizationClient;
        }

        public async Task<AuthenticationResult> ValidateCustomerNumberAync(CloudAuthentication cloudAuthentication)
        {
            await Task.Delay(TimeSpan.FromSeconds(2));
            return AuthenticationResult.Success();
        }

        /// <summary>
        /// On success the returned user is stored on Manager.Instance.CurrentUser so that other
        /// code reading the manager sees the signed-in user; on failure CurrentUser is left
        /// unchanged.
        /// </summary>
        public async Task<AuthenticationResult> LoginWithCloudAsync(string email, string password)
        {
            try
            {
                var cloudAuthentication = new CloudAuthentication
                {
                    Request = new CloudAuthenticationRequest
                    {
                        Email = email,
                        Password = password
                    }
                };
                var manager = Manager.Instance;
                // ConfigureAwait(false) means the rest of this method, including the CurrentUser
                // assignment, may run off the UI thread.
                User user = await this.authenticationClient.AuthenticateAsync(cloudAuthentication).ConfigureAwait(false);
                manager.CurrentUser = user;

                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                // Only the inner exception is mapped. If the caught exception has no inner
                // exception, MapToErrorType receives null and yields UnknownError, and the message
                // is null.
                return AuthenticationResult.Failure(MapToErrorType(ex.InnerException), ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// The current language Id is sent with the email so the request carries the user's
        /// language.
        /// </summary>
        public async Task<AuthenticationResult> SendForgotPasswordToEmailAsync(string email)
        {
            try
            {
                var cloudAuthentication = new CloudAuthentication
                {
                    Request = new CloudAuthenticationRequest
                    {
                        Email = email,
                        LanguageId = localizationClient.GetCurrentLanguage().Id
                    }
                };

                await this.authenticationClient.SendForgotPasswordAsync(cloudAuthentication).ConfigureAwait(false);

                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                return AuthenticationResult.Failure(MapToErrorType(ex.InnerException), ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Sends the email, the reset code and the new password in a single request; failures are
        /// mapped the same way as in the other methods.
        /// </summary>
        public async Task<AuthenticationResult> ResetPasswordAsync(string email, string code, string newPassword)
        {
            try
            {
                var cloudAuthentication = new CloudAuthentication
                {
                    Request = new CloudAuthenticationRequest
                    {
                        Email = email,
                        Code = code,
                        NewPassword = newPassword
                    }
                };

                await this.authenticationClient.ResetPasswordAsync(cloudAuthentication);

                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                return AuthenticationResult.Failure(MapToErrorType(ex.InnerException), ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Type patterns are tested top to bottom and the first match wins. A null exception, or
        /// any type not listed, falls through to UnknownError.
        /// </summary>
        private static AuthenticationErrorType MapToErrorType(Exception exception)
        {
            return exception switch
            {
                EmailAlreadyExistsException => AuthenticationErrorType.EmailAlreadyExists,
                EmailNotConfirmedException => AuthenticationErrorType.EmailNotConfirmed,
                InsufficientPermissionsException => AuthenticationErrorType.InsufficientPermissions,
                UserLockedOutException => AuthenticationErrorType.UserLockedOut,
                InvalidEmailOrPasswordException => AuthenticationErrorType.InvalidEmailOrPassword,
                InvalidCustomerNumberException => AuthenticationErrorType.InvalidCustomerNumber,
                InvalidTokenException => AuthenticationErrorType.InvalidToken,
                RefreshTokenExpiredException => AuthenticationErrorType.RefreshTokenExpired,
                OldPasswordDoesNotMatchCurrentPasswordException => AuthenticationErrorType.OldPasswordDoesNotMatchCurrentPassword,
                NewPasswordIsSameAsOldPasswordException => AuthenticationErrorType.NewPasswordIsSameAsOldPassword,
                NoInternetConnectionException => AuthenticationErrorType.NoInternetConnection,
                _ => AuthenticationErrorType.UnknownError
            };
        }

        /// <summary>
        /// Sends only the email and code, so the code can be checked before a new password is asked
        /// for.
        /// </summary>
        public async Task<AuthenticationResult> VerifyResetPasswordTokenAsync(string email, string code)
        {
            try
            {
                var cloudAuthentication = new CloudAuthentication
                {
                    Request = new CloudAuthenticationRequest
                    {
                        Email = email,
                        Code = code,

                    }
                };

                await this.authenticationClient.VerifyResetPasswordTokenAsync(cloudAuthentication).ConfigureAwait(false);

                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                return AuthenticationResult.Failure(MapToErrorType(ex.InnerException), ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Any exception from SignOut is swallowed. Because the reset comes after that call,
        /// CurrentUser then keeps its previous value.
        /// </summary>
        public void LogOut(string route = null)
        {
            try
            {
                authenticationClient.SignOut();
                Manager.Instance.CurrentUser = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The countryId argument is sent as the request's Country, alongside the current language
        /// Id.
        /// </summary>
        public async Task<AuthenticationResult> RegisterAsync(string email, string password, string firstName, string lastName, string customerNumber, string countryId)
        {
            try
            {
                var cloudAuthentication = new CloudAuthentication
                {
                    Request = new CloudAuthenticationRequest
                    {
                        Email = email,
                        Password = password,
                        FirstName = firstName,
                        LastName = lastName,
                        Country = countryId,
                        CustomerNumber = customerNumber,
                        LanguageId = localizationClient.GetCurrentLanguage().Id
                    }
                };

                await this.authenticationClient.RegisterAsync(cloudAuthentication).ConfigureAwait(false);

                return AuthenticationResult.Success();
            }
            catch (Exception ex)
            {
                return AuthenticationResult.Failure(MapToErrorType(ex.InnerException), ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Unlike the other request methods, this one has no try/catch. Exceptions from
        /// GetCurrentLanguage or the client reach the caller instead of becoming a failed
        /// AuthenticationResult.
        /// </summary>
        public async Task<AuthenticationResult> ResendRegisterEmailAsync(string email)
        {

            var cloudAuthentication = new CloudAuthentication
            {
                Request = new CloudAuthenticationRequest
                {
                    Email = email,
                    LanguageId = localizationClient.GetCurrentLanguage().Id
                }
            };

                await this.authenticationClient.ResendRegisterEmailAsync(cloudAuthentication).ConfigureAwait(false);

                return AuthenticationResult.Success();
        }

        /// <summary>
        /// Any exception is turned into false, so a failed check looks the same to the caller as
        /// not being signed in.
        /// </summary>
        public async Task<bool> VerifySignedInAsync()
        {
            try
            {
                return await this.authenticationClient.VerifySignedIn().ConfigureAwait(false);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// On success the fetched user also replaces Manager.Instance.CurrentUser. On any exception
        /// the method returns null and leaves CurrentUser as it was.
        /// </summary>
        public async Task<User> GetCurrentUserAsync()
        {
            try
            {
                var user = await this.authenticationClient.GetCurrentUserAsync().ConfigureAwait(false);
                Manager.Instance.CurrentUser = user;
                return user;
            }
            catch
            {
                return null;
            }
        }
    }

   
}
