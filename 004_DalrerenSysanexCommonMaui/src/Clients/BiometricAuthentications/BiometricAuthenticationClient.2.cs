/*
 * Gives app code a biometric authentication API that hides the foundation service's exception
 * types. Each public method hands a service call to a TryCatch overload, which awaits it.
 * Validation failures become BiometricAuthenticationClientValidationException, and every other
 * failure becomes BiometricAuthenticationClientException. The two overloads differ only in result
 * type, which is why there are two delegate types.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications;
using System;
using System.Threading.Tasks;
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications
{
    public class BiometricAuthenticationClient : IBiometricAuthenticationClient
    {
        private delegate ValueTask<BiometricAuthentication> BiometricAuthenticationFunction();

        private delegate ValueTask<bool> BiometricAuthenticationBoolFunction();

        private readonly IBiometricAuthenticationService biometricAuthenticationService;

        /// <summary>
        /// Resolves the service from the running MAUI application's container, so the app must be
        /// built and the service registered before construction. GetRequiredService throws
        /// otherwise.
        /// </summary>
        public BiometricAuthenticationClient() =>this.biometricAuthenticationService = IPlatformApplication.Current.Services.GetRequiredService<IBiometricAuthenticationService>(); 

        /// <summary>
        /// The lambda captures the argument because the delegate takes no parameters.
        /// </summary>
        public ValueTask<BiometricAuthentication> TryAuthenticateLocallyAsync(BiometricAuthentication biometricAuthentication) =>
            TryCatch(async () =>
            {
                return await this.biometricAuthenticationService.TryAuthenticateBiometricallyAsync(biometricAuthentication);
            });

        /// <summary>
        /// The service method group converts to the parameterless delegate, and its return type
        /// picks the BiometricAuthentication overload of TryCatch.
        /// </summary>
        public ValueTask<BiometricAuthentication> RetrieveBiometricAuthenticationAsync() =>
            TryCatch(this.biometricAuthenticationService.RetrieveBiometricAuthenticationAsync);

        public ValueTask<bool> VerifyBiometricAuthenticationIsAvailableAsync() =>
            TryCatch(this.biometricAuthenticationService.VerifyBiometricAuthenticationIsAvailableAsync);

        /// <summary>
        /// The four service exception types are caught before the final catch-all, which takes
        /// anything else. Only the inner exception is passed on, and if it is missing or not an
        /// Xeption the cast yields null, so the client exception has no cause.
        /// </summary>
        private async static ValueTask<BiometricAuthentication> TryCatch(
            BiometricAuthenticationFunction biometricAuthenticationFunction)
        {
            try
            {
                return await biometricAuthenticationFunction();
            }
            catch (BiometricAuthenticationValidationException biometricValidationException)
            {
                // Validation and dependency validation failures both map to the client validation
                // exception type.
                throw new BiometricAuthenticationClientValidationException(
                    biometricValidationException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationDependencyValidationException biometricDependencyValidationException)
            {
                throw new BiometricAuthenticationClientValidationException(
                    biometricDependencyValidationException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationDependencyException biometricDependencyException)
            {
                // Dependency and service failures both map to the general client exception type.
                throw new BiometricAuthenticationClientException(
                    biometricDependencyException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationServiceException biometricServiceException)
            {
                throw new BiometricAuthenticationClientException(
                    biometricServiceException.InnerException as Xeption);
            }
            catch (Exception unknownServiceException)
            {
                // The thrown exception is kept as the cause of the inner Xeption.
                throw new BiometricAuthenticationClientException(
                    new Xeption(unknownServiceException.Message, unknownServiceException));
            }
        }

        /// <summary>
        /// Uses the same exception mapping as the overload above, for calls that return bool.
        /// </summary>
        private async static ValueTask<bool> TryCatch(
                BiometricAuthenticationBoolFunction biometricAuthenticationBoolFunction)
        {
            try
            {
                return await biometricAuthenticationBoolFunction();
            }
            catch (BiometricAuthenticationValidationException biometricValidationException)
            {
                throw new BiometricAuthenticationClientValidationException(
                    biometricValidationException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationDependencyValidationException biometricDependencyValidationException)
            {
                throw new BiometricAuthenticationClientValidationException(
                    biometricDependencyValidationException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationDependencyException biometricDependencyException)
            {
                throw new BiometricAuthenticationClientException(
                    biometricDependencyException.InnerException as Xeption);
            }
            catch (BiometricAuthenticationServiceException biometricServiceException)
            {
                throw new BiometricAuthenticationClientException(
                    biometricServiceException.InnerException as Xeption);
            }
            catch (Exception unknownServiceException)
            {
                // Unknown exceptions are wrapped in a new Xeption that carries their message, with
                // the original kept as its inner exception.
                throw new BiometricAuthenticationClientException(
                    new Xeption(unknownServiceException.Message, unknownServiceException));
            }
        }
    }
}
