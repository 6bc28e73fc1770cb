/*
 * Fetches the signed-in user and the signed-in state from the authentication client, and records
 * the fetched user on the shared Manager instance. Both calls go through one TryCatch that turns
 * every exception into a UserServiceException around a FailedUserServiceException.
 */
using System;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common;
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Models.Services.Foundations.Users.Exceptions;

namespace PelteMex.Services.Foundations.Users
{
    public class UserService : IUserService
    {
        private readonly IAuthenticationClient authenticationClient;

        public UserService(IAuthenticationClient authenticationClient)
        {
            this.authenticationClient = authenticationClient;
        }

        public ValueTask<User> GetCurrentUserAsync() =>
        TryCatch(async () =>
        {
            var currentUser = await authenticationClient.GetCurrentUserAsync().ConfigureAwait(false);
            // Stores the user on the process-wide Manager before returning, so code that reads
            // Manager.Instance.CurrentUser sees the latest fetched user. A failed fetch leaves the
            // previous value in place.
            Manager.Instance.CurrentUser = currentUser;

            return currentUser;
        });

        public ValueTask<bool> VerifyUserIsAuthenticatedAsync() =>
        TryCatch(async () =>
        {
            return await authenticationClient.VerifySignedIn().ConfigureAwait(false);
        });

        // private methods
        private delegate ValueTask<T> ReturningUserFunction<T>();

        private async ValueTask<T> TryCatch<T>(ReturningUserFunction<T> returningUserFunction)
        {
            try
            {
                return await returningUserFunction().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw CreateAndLogServiceException(exception);
            }
        }

        /// <summary>
        /// Always the same two-level wrapping, whatever the exception type.
        /// </summary>
        private UserServiceException CreateAndLogServiceException(Exception exception)
        {
            return new UserServiceException(new FailedUserServiceException(exception));
        }
    }
}
