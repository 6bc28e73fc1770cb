/*
 * Gets the signed-in user and checks sign-in state through an authentication client. Both methods
 * pass a lambda to one generic TryCatch, which turns any exception into a UserServiceException.
 * Fetching the user also stores it as CurrentUser on the shared Manager instance, so code reading
 * that property sees the latest fetched user.
 */
using PelteMex.Models.Services.Foundations.Users.Exceptions;
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Manager;
using Dalreren.Sysanex.Common.Models;
using System;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Users;

public class UserService : IUserService
{
    private readonly IAuthenticationClient authenticationClient;

    public UserService(IAuthenticationClient authenticationClient) => this.authenticationClient = authenticationClient;

    public ValueTask<User> GetCurrentUserAsync() =>
        this.TryCatch(
            async () =>
            {
                var user = await authenticationClient.GetCurrentUserAsync().ConfigureAwait(false);
                // Assigned only after the client call succeeds; a failure leaves the previously
                // stored user in place.
                Manager.Instance.CurrentUser = user;

                return user;
            });

    public ValueTask<bool> VerifyUserIsAuthenticatedAsync() =>
        this.TryCatch(
            async () =>
            {
                return await this.authenticationClient.VerifySignedIn().ConfigureAwait(false);
            });

    private delegate ValueTask<T> ReturningUserFunction<T>();

    private async ValueTask<T> TryCatch<T>(ReturningUserFunction<T> returningUserFunction)
    {
        try
        {
            return await returningUserFunction.Invoke().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            throw CreateAndLogServiceException(exception);
        }
    }

    /// <summary>
    /// Failures are wrapped twice: the original goes inside a FailedUserServiceException, which in
    /// turn goes inside the UserServiceException.
    /// </summary>
    private UserServiceException CreateAndLogServiceException(Exception exception) => new UserServiceException(
        new FailedUserServiceException(exception));
}
