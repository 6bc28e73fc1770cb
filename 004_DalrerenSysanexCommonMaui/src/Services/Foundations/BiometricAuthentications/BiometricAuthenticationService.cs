/*
 * Runs biometric authentication through the broker and reports the result as a
 * BiometricAuthentication model. An authentication request is validated first, then converted to a
 * plugin AuthenticationRequestConfiguration and sent to the prompt. The device's authentication
 * type and availability are then read again and written into a response on the same object.
 * RetrieveBiometricAuthenticationAsync reports the device's capabilities and screen-lock state
 * without prompting. Each public method runs inside a TryCatch overload that wraps failures as
 * validation, dependency-validation, dependency or service exceptions.
 */
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Plugin.Fingerprint.Abstractions;

namespace Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications
{
    internal class BiometricAuthenticationService : IBiometricAuthenticationService
    {
        public IBiometricAuthenticationBroker biometricAuthenticationBroker;
        public IDeviceInfoBroker deviceInfoBroker;

        public BiometricAuthenticationService(IBiometricAuthenticationBroker biometricAuthenticationBroker, IDeviceInfoBroker deviceInfoBroker)
        {
            this.biometricAuthenticationBroker = biometricAuthenticationBroker;
            this.deviceInfoBroker = deviceInfoBroker;
        }

        /// <summary>
        /// Uses the bool overload of TryCatch, so a broker failure surfaces as one of the wrapped
        /// biometric exceptions.
        /// </summary>
        public Task<bool> VerifyBiometricAuthenticationIsAvailableAsync() =>
            TryCatch(async () => await biometricAuthenticationBroker.IsAvailableAsync());

        public Task<BiometricAuthentication> TryAuthenticateBiometricallyAsync(
            BiometricAuthentication biometricAuthentication) =>
            TryCatch(async () =>
            {
                // Validation runs before the prompt, so an incomplete request never reaches the
                // plugin. It fails as a BiometricAuthenticationValidationException.
                ValidateBiometricAuthentication(biometricAuthentication);

                FingerprintAuthenticationResult fingerprintAuthenticationResult =
                    await SendAuthenticationRequest(biometricAuthentication);

                // The response is written onto the object that was passed in, and that same
                // instance is returned.
                return await ConvertToBiometricAuthenticationAsync(biometricAuthentication, fingerprintAuthenticationResult);
            });

        /// <summary>
        /// No prompt is shown, so IsAuthenticated is always false here. Only this path fills
        /// IsScreenlocked, from the device info broker.
        /// </summary>
        public Task<BiometricAuthentication> RetrieveBiometricAuthenticationAsync() =>
            TryCatch(async () =>
            {
                AuthenticationType authenticationType =
                    await biometricAuthenticationBroker.GetAuthenticationTypeAsync();

                FingerprintAvailability fingerprintAvailability =
                    await biometricAuthenticationBroker.GetFingerprintAvailabilityAsync();

                return new BiometricAuthentication
                {
                    Response = new BiometricAuthenticationResponse
                    {
                        IsAuthenticated = false,
                        IsScreenlocked = deviceInfoBroker.IsScreenLocked(),
                        Type = ConvertToBiometricAuthenticationType(authenticationType),
                        Availability = ConvertToBiometricAuthenticationAvailability(fingerprintAvailability)
                    }
                };
            });

        private async Task<FingerprintAuthenticationResult> SendAuthenticationRequest(BiometricAuthentication biometricAuthentication)
        {
            AuthenticationRequestConfiguration authenticationRequestConfiguration =
                ConvertToAuthenticationRequestConfiguration(biometricAuthentication);

            return await biometricAuthenticationBroker.AuthenticateAsync(authenticationRequestConfiguration);
        }

        /// <summary>
        /// AllowAlternativeAuthentication is always true. The null-conditionals pass null fields
        /// through, although validation has already required every one of them on the
        /// authentication path.
        /// </summary>
        private static AuthenticationRequestConfiguration ConvertToAuthenticationRequestConfiguration(
            BiometricAuthentication biometricAuthentication) =>

            new AuthenticationRequestConfiguration(biometricAuthentication.Request?.Title, biometricAuthentication.Request?.Reason)
            {
                CancelTitle = biometricAuthentication.Request?.CancelTitle,
                FallbackTitle = biometricAuthentication.Request?.FallbackTitle,
                AllowAlternativeAuthentication = true
            };

        /// <summary>
        /// Type and availability are read after the prompt has finished. IsScreenlocked is not set
        /// here, unlike in RetrieveBiometricAuthenticationAsync.
        /// </summary>
        private async Task<BiometricAuthentication> ConvertToBiometricAuthenticationAsync(
            BiometricAuthentication biometricAuthentication,
            FingerprintAuthenticationResult fingerprintAuthenticationResult)
        {
            AuthenticationType authenticationType =
                await biometricAuthenticationBroker.GetAuthenticationTypeAsync();

            FingerprintAvailability fingerprintAvailability =
                await biometricAuthenticationBroker.GetFingerprintAvailabilityAsync();

            biometricAuthentication.Response = new BiometricAuthenticationResponse
            {
                IsAuthenticated = fingerprintAuthenticationResult.Authenticated,
                Type = ConvertToBiometricAuthenticationType(authenticationType),

                Availability =

                    fingerprintAuthenticationResult.Status is FingerprintAuthenticationResultStatus.Succeeded
                        or FingerprintAuthenticationResultStatus.Canceled

                        ? BiometricAuthenticationAvailability.Available

                        : ConvertToBiometricAuthenticationAvailability(fingerprintAvailability)
            };

            return biometricAuthentication;
        }

        /// <summary>
        /// Unknown, Available and Denied map one to one. Every other plugin value becomes
        /// NotAvailable.
        /// </summary>
        private static BiometricAuthenticationAvailability ConvertToBiometricAuthenticationAvailability(FingerprintAvailability fingerprintAvailability)
        {
            return fingerprintAvailability switch
            {
                FingerprintAvailability.Unknown =>
                    BiometricAuthenticationAvailability.Unknown,

                FingerprintAvailability.Available =>
                    BiometricAuthenticationAvailability.Available,

                FingerprintAvailability.Denied =>
                    BiometricAuthenticationAvailability.Denied,

                _ =>
                    BiometricAuthenticationAvailability.NotAvailable
            };
        }

        /// <summary>
        /// None, Fingerprint and Face map one to one. Any other plugin value becomes Unknown.
        /// </summary>
        private static BiometricAuthenticationType ConvertToBiometricAuthenticationType(AuthenticationType authenticationType)
        {
            return authenticationType switch
            {
                AuthenticationType.None =>
                    BiometricAuthenticationType.None,

                AuthenticationType.Fingerprint =>
                    BiometricAuthenticationType.Fingerprint,

                AuthenticationType.Face =>
                    BiometricAuthenticationType.Face,

                _ =>
                    BiometricAuthenticationType.Unknown
            };
        }

        /// <summary>
        /// The catch order sets the category. Validation exceptions from the model are wrapped
        /// directly, ArgumentNullException becomes a dependency-validation failure,
        /// InvalidOperationException becomes a dependency failure, and anything else becomes a
        /// service failure. Because Exception comes last, it only catches what the earlier clauses
        /// miss.
        /// </summary>
        private static async Task<bool> TryCatch(ReturningBooleanFunction returningBooleanFunction)
        {
            try
            {
                return await returningBooleanFunction();
            }
            catch (InvalidBiometricAuthenticationException invalidBiometricAuthenticationException)
            {
                throw new BiometricAuthenticationValidationException(invalidBiometricAuthenticationException);
            }
            catch (NullBiometricAuthenticationException nullBiometricAuthenticationException)
            {
                throw new BiometricAuthenticationValidationException(nullBiometricAuthenticationException);
            }
            catch (ArgumentNullException argumentNullException)
            {
                throw new BiometricAuthenticationDependencyValidationException(
                    new FailedBiometricAuthenticationDependencyValidationException(argumentNullException));
            }
            catch (InvalidOperationException invalidOperationException)
            {
                throw new BiometricAuthenticationDependencyException(
                    new FailedBiometricAuthenticationDependencyException(invalidOperationException));
            }
            catch (Exception exception)
            {
                throw new BiometricAuthenticationServiceException(
                    new FailedBiometricAuthenticationServiceException(exception));
            }
        }

        /// <summary>
        /// Uses the same exception mapping as the bool overload, for operations that return a
        /// BiometricAuthentication.
        /// </summary>
        private static async Task<BiometricAuthentication> TryCatch(
            ReturningBiometricAuthenticationFunction returningBiometricAuthenticationFunction)
        {
            try
            {
                return await returningBiometricAuthenticationFunction();
            }
            catch (InvalidBiometricAuthenticationException invalidBiometricAuthenticationException)
            {
                throw new BiometricAuthenticationValidationException(invalidBiometricAuthenticationException);
            }
            catch (NullBiometricAuthenticationException nullBiometricAuthenticationException)
            {
                throw new BiometricAuthenticationValidationException(nullBiometricAuthenticationException);
            }
            catch (ArgumentNullException argumentNullException)
            {
                throw new BiometricAuthenticationDependencyValidationException(
                    new FailedBiometricAuthenticationDependencyValidationException(argumentNullException));
            }
            catch (InvalidOperationException invalidOperationException)
            {
                throw new BiometricAuthenticationDependencyException(
                    new FailedBiometricAuthenticationDependencyException(invalidOperationException));
            }
            catch (Exception exception)
            {
                throw new BiometricAuthenticationServiceException(
                    new FailedBiometricAuthenticationServiceException(exception));
            }
        }

        /// <summary>
        /// These delegate types let async lambdas be passed in, and the lambda's return type
        /// selects which TryCatch overload is used.
        /// </summary>
        private delegate Task<bool> ReturningBooleanFunction();
        private delegate Task<BiometricAuthentication> ReturningBiometricAuthenticationFunction();

        /// <summary>
        /// A null model throws NullBiometricAuthenticationException first. A null Request then
        /// fails on its own, so the field rules below are only checked once a Request exists.
        /// </summary>
        private static void ValidateBiometricAuthentication(BiometricAuthentication biometricAuthentication)
        {
            ValidateBiometricAuthenticationIsNotNull(biometricAuthentication);
            
            // The object cast selects the null-only overload of IsInvalid.
            Validate(
                (IsInvalid((object)biometricAuthentication?.Request), "Request"));

            // All four fields are checked together. For example, a Title of spaces plus a null
            // Reason produce one exception listing both, each with "Value is required".
            Validate(
                (IsInvalid(biometricAuthentication?.Request?.Title), "Title"),
                (IsInvalid(biometricAuthentication?.Request?.Reason), "Reason"),
                (IsInvalid(biometricAuthentication?.Request?.FallbackTitle), "FallbackTitle"),
                (IsInvalid(biometricAuthentication?.Request?.CancelTitle), "CancelTitle"));
        }
        
        private static void ValidateBiometricAuthenticationIsNotNull(
            BiometricAuthentication biometricAuthentication)
        {
            if (biometricAuthentication is null)
                throw new NullBiometricAuthenticationException();
        }

        /// <summary>
        /// Fails only on null.
        /// </summary>
        private static (bool Condition, string Message) IsInvalid(object @object) =>
            (Condition: @object is null, Message: "Value is required");

        /// <summary>
        /// Fails on null, empty or whitespace-only text.
        /// </summary>
        private static (bool Condition, string Message) IsInvalid(string text) =>
            (Condition: string.IsNullOrWhiteSpace(text), Message: "Value is required");

        /// <summary>
        /// Every failing rule is recorded under its parameter name on a single exception, so all
        /// problems found by one call are reported together.
        /// </summary>
        private static void Validate(params ((bool Condition, string Message) Rule, string Parameter)[] validations)
        {
            var invalidBiometricAuthenticationException = new InvalidBiometricAuthenticationException();

            foreach (((bool Condition, string Message) rule, string parameter) in validations)
            {
                if (rule.Condition)
                {
                    invalidBiometricAuthenticationException.UpsertDataList(
                        parameter,
                        rule.Message);
                }
            }

            // Throws only if at least one rule failed; otherwise the method returns normally.
            invalidBiometricAuthenticationException.ThrowIfContainsErrors();
        }
    }
}
