/*
 * Wraps a biometric plugin broker to check availability, run an authentication prompt, and report
 * the device's biometric type and availability. Each public method runs its body through a
 * TryCatch overload that maps validation, null-argument, invalid-operation and other failures onto
 * the service's exception categories. Authentication validates the request, builds a plugin
 * configuration from it, awaits the prompt, then queries the broker again for type and
 * availability to fill the response on the same object passed in. Retrieval builds a fresh,
 * unauthenticated response that also carries the screen-lock state from the device info broker.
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
        public readonly IBiometricAuthenticationBroker biometricAuthenticationBroker;
        public readonly IDeviceInfoBroker deviceInfoBroker;

        /// <summary>
        /// Brokers are stored as given; if one is null, the later call throws
        /// NullReferenceException, which reaches TryCatch's general branch and becomes a service
        /// exception.
        /// </summary>
        public BiometricAuthenticationService(IBiometricAuthenticationBroker biometricAuthenticationBroker, IDeviceInfoBroker deviceInfoBroker)
        {
            this.biometricAuthenticationBroker = biometricAuthenticationBroker;
            this.deviceInfoBroker = deviceInfoBroker;
        }

        /// <summary>
        /// The broker's answer passes straight through; only exceptions are translated.
        /// </summary>
        public ValueTask<bool> VerifyBiometricAuthenticationIsAvailableAsync() =>
            TryCatch(async () =>
            {
                return await this.biometricAuthenticationBroker.IsAvailableAsync();
            });

        public ValueTask<BiometricAuthentication> TryAuthenticateBiometricallyAsync(BiometricAuthentication biometricAuthentication) =>
            TryCatch(async () =>
            {
                // Validation runs before any prompt, so a malformed request never reaches the
                // broker and leaves as a validation exception.
                ValidateBiometricAuthentication(biometricAuthentication);

                // The prompt is awaited first; type and availability are queried only after it
                // finishes, inside the conversion.
                FingerprintAuthenticationResult result = await SendAuthenticationRequest(biometricAuthentication);

                // Returns the same instance passed in, with its Response replaced.
                return await ConvertToBiometricAuthenticationAsync(biometricAuthentication, result);
            });

        public ValueTask<BiometricAuthentication> RetrieveBiometricAuthenticationAsync() =>
            TryCatch(async () =>
            {
                AuthenticationType authenticationType = await this.biometricAuthenticationBroker.GetAuthenticationTypeAsync();
                FingerprintAvailability availability = await this.biometricAuthenticationBroker.GetFingerprintAvailabilityAsync();

                // IsAuthenticated is fixed to false here, and IsScreenlocked comes from the device
                // info broker, unlike the authentication path, which leaves IsScreenlocked at its
                // default.
                BiometricAuthentication biometricAuthentication = new BiometricAuthentication
                {
                    Response = new BiometricAuthenticationResponse
                    {
                        IsAuthenticated = false,
                        IsScreenlocked = this.deviceInfoBroker.IsScreenLocked(),
                        Type = ConvertToBiometricAuthenticationType(authenticationType),
                        Availability = ConvertToBiometricAuthenticationAvailability(availability)
                    }
                };

                return biometricAuthentication;
            });

        /// <summary>
        /// Converts the validated request into the plugin's configuration and awaits the broker's
        /// prompt; the raw plugin result is returned unchanged.
        /// </summary>
        private async ValueTask<FingerprintAuthenticationResult> SendAuthenticationRequest(BiometricAuthentication biometricAuthentication)
        {
            AuthenticationRequestConfiguration authenticationRequestConfiguration =
                ConvertToAuthenticationRequestConfiguration(biometricAuthentication);

            FingerprintAuthenticationResult result =
                await this.biometricAuthenticationBroker.AuthenticateAsync(authenticationRequestConfiguration);
            return result;
        }

        /// <summary>
        /// Title and Reason go to the constructor, the cancel and fallback labels to properties,
        /// and alternative authentication is always enabled. Request must be non-null, which
        /// validation guarantees before this runs.
        /// </summary>
        private static AuthenticationRequestConfiguration ConvertToAuthenticationRequestConfiguration(
            BiometricAuthentication biometricAuthentication) =>
                new AuthenticationRequestConfiguration(biometricAuthentication.Request.Title, biometricAuthentication.Request.Reason)
                {
                    CancelTitle = biometricAuthentication.Request.CancelTitle,
                    FallbackTitle = biometricAuthentication.Request.FallbackTitle,
                    AllowAlternativeAuthentication = true
                };

        /// <summary>
        /// Availability depends on the prompt status: Succeeded or Canceled map straight to
        /// Available, and any other status falls back to the broker's reported availability.
        /// Example: a Failed status while the broker reports Denied gives Denied; a Canceled status
        /// gives Available whatever the broker reports.
        /// </summary>
        private async ValueTask<BiometricAuthentication> ConvertToBiometricAuthenticationAsync(BiometricAuthentication biometricAuthentication, FingerprintAuthenticationResult fingerprintAuthenticationResult)
        {
            AuthenticationType authenticationType = await this.biometricAuthenticationBroker.GetAuthenticationTypeAsync();
            FingerprintAvailability availability = await this.biometricAuthenticationBroker.GetFingerprintAvailabilityAsync();

            // Any Response already on the input is discarded and replaced by this new one.
            biometricAuthentication.Response = new BiometricAuthenticationResponse
            {
                IsAuthenticated = fingerprintAuthenticationResult.Authenticated,
                Type = ConvertToBiometricAuthenticationType(authenticationType),
                Availability = fingerprintAuthenticationResult.Status switch
                {
                    FingerprintAuthenticationResultStatus.Succeeded
                    or FingerprintAuthenticationResultStatus.Canceled => BiometricAuthenticationAvailability.Available,


                    _ => ConvertToBiometricAuthenticationAvailability(availability)
                }
            };

            return biometricAuthentication;
        }

        /// <summary>
        /// Unknown, Available and Denied map by name; every other plugin value becomes
        /// NotAvailable.
        /// </summary>
        private static BiometricAuthenticationAvailability ConvertToBiometricAuthenticationAvailability(FingerprintAvailability fingerprintAvailability) =>
            fingerprintAvailability switch
            {
                FingerprintAvailability.Unknown => BiometricAuthenticationAvailability.Unknown,
                FingerprintAvailability.Available => BiometricAuthenticationAvailability.Available,
                FingerprintAvailability.Denied => BiometricAuthenticationAvailability.Denied,

                _ => BiometricAuthenticationAvailability.NotAvailable
            };

        /// <summary>
        /// None, Fingerprint and Face map by name; any other value becomes Unknown.
        /// </summary>
        private static BiometricAuthenticationType ConvertToBiometricAuthenticationType(AuthenticationType authenticationType) =>
            authenticationType switch
            {
                AuthenticationType.None => BiometricAuthenticationType.None,
                AuthenticationType.Fingerprint => BiometricAuthenticationType.Fingerprint,
                AuthenticationType.Face => BiometricAuthenticationType.Face,

                _ => BiometricAuthenticationType.Unknown
            };

        /// <summary>
        /// Each exception lands in the first matching clause. Invalid and null authentication
        /// errors become validation exceptions directly. ArgumentNullException and
        /// InvalidOperationException are wrapped twice, first in a failed-dependency inner
        /// exception, then in the dependency-validation or dependency category. Anything else
        /// becomes a service exception around a failed-service inner exception.
        /// </summary>
        private static async ValueTask<bool> TryCatch(ReturningBooleanFunction returningBooleanFunction)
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
                FailedBiometricAuthenticationDependencyValidationException failedBiometricAuthenticationDependencyValidationException =
                    new FailedBiometricAuthenticationDependencyValidationException(argumentNullException);

                throw new BiometricAuthenticationDependencyValidationException(failedBiometricAuthenticationDependencyValidationException);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                var failedDeviceConfigurationPersistenceDependencyException = new FailedBiometricAuthenticationDependencyException(invalidOperationException);

                throw new BiometricAuthenticationDependencyException(failedDeviceConfigurationPersistenceDependencyException);
            }
            catch (Exception serviceException)
            {
                var failedBiometricAuthenticationServiceException = new FailedBiometricAuthenticationServiceException(serviceException);

                throw new BiometricAuthenticationServiceException(failedBiometricAuthenticationServiceException);
            }
        }

        /// <summary>
        /// Same mapping as the boolean overload, for operations returning a
        /// BiometricAuthentication; the two differ only in delegate type.
        /// </summary>
        private static async ValueTask<BiometricAuthentication> TryCatch(ReturningBiometricAuthenticationFunction returningBiometricAuthenticationFunction)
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
                FailedBiometricAuthenticationDependencyValidationException failedBiometricAuthenticationDependencyValidationException =
                    new FailedBiometricAuthenticationDependencyValidationException(argumentNullException);

                throw new BiometricAuthenticationDependencyValidationException(failedBiometricAuthenticationDependencyValidationException);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                var failedDeviceConfigurationPersistenceDependencyException = new FailedBiometricAuthenticationDependencyException(invalidOperationException);

                throw new BiometricAuthenticationDependencyException(failedDeviceConfigurationPersistenceDependencyException);
            }
            catch (Exception serviceException)
            {
                var failedBiometricAuthenticationServiceException = new FailedBiometricAuthenticationServiceException(serviceException);

                throw new BiometricAuthenticationServiceException(failedBiometricAuthenticationServiceException);
            }
        }

        /// <summary>
        /// The null check comes first so the property reads below cannot throw, then Request is
        /// checked on its own because the next group dereferences Request. Each Validate call
        /// throws as soon as its group has an error, so a missing Request reports only Request.
        /// </summary>
        private static void ValidateBiometricAuthentication(BiometricAuthentication biometricAuthentication)
        {
            ValidateBiometricAuthenticationIsNotNull(biometricAuthentication);
            Validate((Rule: IsInvalid(biometricAuthentication.Request), Parameter: nameof(BiometricAuthentication.Request)));
            // All four text fields are checked together, so one exception lists every blank one.
            // Example: Title "Unlock" with an empty Reason and a whitespace CancelTitle yields
            // entries for Reason and CancelTitle, plus FallbackTitle if it is blank.
            Validate(
                (Rule: IsInvalid(biometricAuthentication.Request.Title), Parameter: nameof(BiometricAuthentication.Request.Title)),
                (Rule: IsInvalid(biometricAuthentication.Request.Reason), Parameter: nameof(BiometricAuthentication.Request.Reason)),
                (Rule: IsInvalid(biometricAuthentication.Request.FallbackTitle), Parameter: nameof(BiometricAuthentication.Request.FallbackTitle)),
                (Rule: IsInvalid(biometricAuthentication.Request.CancelTitle), Parameter: nameof(BiometricAuthentication.Request.CancelTitle)));
        }

        private static void ValidateBiometricAuthenticationIsNotNull(BiometricAuthentication biometricAuthentication)
        {
            if (biometricAuthentication is null)
            {
                throw new NullBiometricAuthenticationException();
            }
        }

        /// <summary>
        /// The overload is picked by static type: Request binds here for a null check, and strings
        /// bind to the whitespace check below.
        /// </summary>
        private static (bool Condition, string Message) IsInvalid(object @object) =>
            (Condition: @object is null, Message: "Value is required");

        private static (bool Condition, string Message) IsInvalid(string text) =>
            (Condition: string.IsNullOrWhiteSpace(text), Message: "Value is required");

        /// <summary>
        /// Collects every failing rule into one exception keyed by parameter name, then throws only
        /// if at least one was recorded; no rules or all-passing rules return normally.
        /// </summary>
        private static void Validate(params ((bool Condition, string Message) Rule, string Parameter)[] validations)
        {
            var invalidUserAssignmentException = new InvalidBiometricAuthenticationException();

            foreach (var (rule, parameter) in validations)
            {
                if (rule.Condition)
                {
                    // Messages are stored under the parameter key, so a parameter named twice
                    // keeps both messages.
                    invalidUserAssignmentException.UpsertDataList(parameter, rule.Message);
                }
            }

            invalidUserAssignmentException.ThrowIfContainsErrors();
        }

        /// <summary>
        /// These delegate types let the lambdas in the public methods select the matching TryCatch
        /// overload.
        /// </summary>
        private delegate ValueTask<BiometricAuthentication> ReturningBiometricAuthenticationFunction();
        private delegate ValueTask<bool> ReturningBooleanFunction();
    }
}
