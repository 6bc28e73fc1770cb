/*
 * Signs a user in through the authentication client and admits them only when they hold at least
 * one of three accepted roles; otherwise the client is signed out again and an
 * InsufficientPermissionsException is raised. On success the user is handed to the activity
 * broker, so later activities carry that identity. Both public calls run through a TryCatch
 * wrapper that turns failures into AuthenticationServiceException after logging them and recording
 * them through the activity broker. Only the asynchronous path opens its own activity, named after
 * the calling method.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using PelteMex.Brokers.Activities;
using PelteMex.Models.Services.Foundations.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Xeptions;

namespace PelteMex.Services.Foundations.Authentications
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IActivityBroker activityBroker;
        private readonly ILoggingBroker<AuthenticationService> logger;
        private readonly IAuthenticationClient authenticationClient;

        public AuthenticationService(
            IActivityBroker activityBroker,
            ILoggingBroker<AuthenticationService> logger,
            IAuthenticationClient authenticationClient)
        {
            this.activityBroker = activityBroker;
            this.logger = logger;
            this.authenticationClient = authenticationClient;
        }

        public async ValueTask AuthenticateAsync(CloudAuthentication cloudAuthentication) =>
        await TryCatch(async () =>
        {
            var user = await authenticationClient.AuthenticateAsync(cloudAuthentication);
            // A user passes when any of their roles equals one of these names exactly, with case
            // counted; for example, roles Viewer and Admin pass, while Viewer alone fails.
            var validRoles = new List<string> { "LogicExpert", "ToolboxExpert", "Admin" };

            if (user.Roles.Any(ur => validRoles.Contains(ur)) == false)
            {
                // Undoes the sign-in just made, so a user without a permitted role is not left
                // signed in.
                authenticationClient.SignOut();
                throw new InsufficientPermissionsException();
            }

            activityBroker.ConfigureActivityUser(user);
        });

        public void LogOut() =>
        TryCatch(() => authenticationClient.SignOut());

        private async ValueTask TryCatch(
            ReturningNothingAsyncFunction returningNothingAsyncFunction,
            [CallerMemberName] string callerName = "")
        {
            // The activity takes the public method's name through CallerMemberName. Being a using
            // declaration, it is disposed only after the catch blocks have run, so exceptions are
            // recorded while it is still open.
            using var serviceActivity = activityBroker.StartActivity("AuthenticationService", callerName);

            try
            {
                await returningNothingAsyncFunction();
            }
            catch (AuthenticationClientValidationException authenticationClientValidationException)
            {
                // Validation failures are reported by their inner exception, so the service
                // exception wraps the underlying cause rather than the client wrapper.
                var exception = authenticationClientValidationException.InnerException as Xeption ?? throw new Xeption(
                message: "Unable to convert",
                innerException: authenticationClientValidationException.InnerException);

                throw CreateAndLogServiceException(exception);
            }
            catch (AuthenticationClientException authenticationClientException)
            {
                throw CreateAndLogServiceException(authenticationClientException);
            }
            catch (Exception exception)
            {
                var unexpectedException = exception as Xeption ?? throw new Xeption("Unable to convert to Xeption", exception);

                throw CreateAndLogServiceException(unexpectedException);
            }
        }

        private void TryCatch(
            VoidFunction voidFunction)
        {
            try
            {
                voidFunction();
            }
            catch (AuthenticationClientException authenticationClientException)
            {
                throw CreateAndLogServiceException(authenticationClientException);
            }
            catch (Exception exception)
            {
                var unexpectedException = exception as Xeption ?? throw new Xeption("Unable to convert to Xeption", exception);

                throw CreateAndLogServiceException(unexpectedException);
            }
        }

        private AuthenticationServiceException CreateAndLogServiceException(Exception exception)
        {
            // Input that is not a Xeption is wrapped as an empty Xeption, but the original
            // exception is still what gets logged and recorded.
            var serviceException = new AuthenticationServiceException(exception as Xeption ?? new Xeption());
            this.logger.LogError(exception);
            activityBroker.RecordException(exception, ActivityStatusCode.Error);
            return serviceException;
        }

        private delegate ValueTask ReturningNothingAsyncFunction();

        private delegate void VoidFunction();
    }
}
