/*
 * Fronts the cloud authentication service so that every public call fails with
 * AuthenticationClientException. Each method passes its work as a lambda or method group to a
 * TryCatch overload chosen by the delegate's shape: async with a result, async without one, or
 * synchronous. All three overloads translate exceptions the same way. AuthenticateAsync also
 * requests the current client device info after a successful sign-in, before returning the user.
 */
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;

namespace Dalreren.Sysanex.Common.Clients.Authentications
{
    internal class AuthenticationClient : IAuthenticationClient
    {
        private readonly ICloudAuthenticationService cloudAuthenticationService;
        private readonly IDeviceInfoService deviceInfoService;

        public AuthenticationClient(
            ICloudAuthenticationService cloudAuthenticationService,
            IDeviceInfoService deviceInfoService)
        {
            this.cloudAuthenticationService = cloudAuthenticationService;
            this.deviceInfoService = deviceInfoService;
        }

        /// <summary>
        /// These private delegate types let each lambda bind to exactly one TryCatch overload,
        /// returning a ValueTask&lt;T&gt;, a ValueTask, or nothing.
        /// </summary>
        private delegate ValueTask<T> ReturningValueTaskFunction<T>();
        private delegate void VoidFunction();
        private delegate ValueTask ValueTaskFunction();

        /// <summary>
        /// cloudAuthentication is dereferenced inside the lambda, so a null argument surfaces as
        /// AuthenticationClientException rather than escaping directly.
        /// </summary>
        public async ValueTask<User> AuthenticateAsync(CloudAuthentication cloudAuthentication)
        {
            return await TryCatch(async () =>
            {
                var user = await this.cloudAuthenticationService.SignInWithCloudAsync(cloudAuthentication.Request);
                // Runs only after sign-in succeeds and its result is discarded; a failure here
                // still fails the whole call after sign-in has completed.
                await this.deviceInfoService.GetCurrentClientAsync();

                return user;
            });
        }

        public async ValueTask RegisterAsync(CloudAuthentication cloudAuthentication)
        {
            await TryCatch(async () =>
            {
                await this.cloudAuthenticationService.RegisterWithCloudAsync(cloudAuthentication.Request); 
            });
        }

        public async ValueTask ResendRegisterEmailAsync(CloudAuthentication cloudAuthentication)
        {
                // The expression-bodied async lambda returns a ValueTask, so it uses the same
                // overload as the block-bodied calls.
                await TryCatch(async () =>
                await this.cloudAuthenticationService.ResendRegisterEmailAsync(cloudAuthentication.Request));
        }

        public async ValueTask ConfirmEmailAsync(CloudAuthentication cloudAuthentication)
        {
            await TryCatch(async () =>
            {
                await this.cloudAuthenticationService.ConfirmEmailAsync(cloudAuthentication.Request); 
            });
        }

        public async ValueTask SendForgotPasswordAsync(CloudAuthentication cloudAuthentication)
        {
            await TryCatch(async () =>
            {
                await this.cloudAuthenticationService.SendForgotPasswordAsync(cloudAuthentication.Request);
            });
        }

        public async ValueTask ResetPasswordAsync(CloudAuthentication cloudAuthentication)
        {
            await TryCatch(async () =>
            {
                await this.cloudAuthenticationService.ResetPasswordAsync(cloudAuthentication.Request); 
            });
        }

        public async ValueTask VerifyResetPasswordTokenAsync(CloudAuthentication cloudAuthentication)
        {
            await TryCatch(async () =>
            {
                await this.cloudAuthenticationService.VerifyResetPasswordTokenAsync(cloudAuthentication.Request); 
            });
        }

        public async ValueTask<User> GetCurrentUserAsync()
        {
            return await TryCatch(async () =>
                await this.cloudAuthenticationService.GetCurrentUserAsync());
        }

        public async ValueTask<bool> VerifySignedIn()
        {
            // The method group converts to ReturningValueTaskFunction<bool>, so its result passes
            // through unchanged on success.
            return await TryCatch(this.cloudAuthenticationService.VerifySignedIn);
        }

        public void SignOut()
        {
            // Uses the synchronous overload: nothing is awaited, and only what throws during the
            // call itself is translated.
            TryCatch(() =>
            {
                this.cloudAuthenticationService.SignOut(); 
            });
        }

        /// <summary>
        /// Shared by every ValueTask method. The thrown AuthenticationClientException replaces the
        /// original, so callers only ever catch that type.
        /// </summary>
        private static async ValueTask TryCatch(ValueTaskFunction valueTaskFunction)
        {
            try
            {
                await valueTaskFunction();
            }
            catch (Xeptions.Xeption exception)
            {
                // An Xeption is unwrapped to its inner Xeption; other exceptions are wrapped in
                // an Xeption so the original error is kept as its inner exception.
                throw new AuthenticationClientException(exception.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                throw new AuthenticationClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }

        private static async ValueTask<T> TryCatch<T>(ReturningValueTaskFunction<T> returningValueTaskFunction)
        {
            try
            {
                return await returningValueTaskFunction();
            }
            catch (Xeptions.Xeption exception)
            {
                // If the caught Xeption has no inner exception, or one that is not an Xeption, the
                // new exception receives null.
                throw new AuthenticationClientException(exception.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                throw new AuthenticationClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }

        /// <summary>
        /// Synchronous counterpart of the handlers above, used by SignOut.
        /// </summary>
        private static void TryCatch(VoidFunction voidFunction)
        {
            try
            {
                voidFunction();
            }
            catch (Xeptions.Xeption exception)
            {
                throw new AuthenticationClientException(exception.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                throw new AuthenticationClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }
    }
}
