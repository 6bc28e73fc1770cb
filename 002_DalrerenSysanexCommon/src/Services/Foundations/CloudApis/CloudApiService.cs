/*
 * Wraps a cloud API broker in a service layer that checks arguments before each call and converts
 * failures into two wrapper exception types. Most public methods pass a lambda to one of the two
 * private TryCatch helpers. That lambda runs the matching ValidateOn method and then forwards to
 * the broker, so validation failures and broker errors go through the same catch mapping.
 * Validation builds rule objects with the IsInvalid overloads and hands them to Validate, which
 * gathers every failed rule into one InvalidCloudApiException. The class holds no state apart from
 * the broker given to its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;
using Xeptions;

namespace Dalreren.Sysanex.Common.Services.Foundations.CloudApis
{
    /// <summary>
    /// Except for the two preset methods, each public method returns a Task whose faults have
    /// already been translated by TryCatch.
    /// </summary>
    internal class CloudApiService : ICloudApiService
    {
        /// <summary>
        /// The only dependency; every request goes through it, and this class adds validation and
        /// exception translation around it.
        /// </summary>
        private readonly ICloudApiBroker cloudApiBroker;

        /// <summary>
        /// Takes no input, so the lambda skips validation and only forwards, but broker errors
        /// still go through the generic TryCatch mapping.
        /// </summary>
        public Task<UserInfoResponse> GetUserInfoAsync() =>
            TryCatch<UserInfoResponse>(async () =>
            {
                return await this.cloudApiBroker.GetUserInfoAsync();
            });

        public Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest) =>
            TryCatch(async () =>
            {
                // Validation runs inside the lambda, so its InvalidCloudApiException is caught by
                // TryCatch and rethrown as CloudApiValidationException instead of reaching the
                // caller raw.
                ValidateOnChangePassword(changePasswordRequest);
                await this.cloudApiBroker.ChangePasswordAsync(changePasswordRequest);
            });

        public Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest) =>
            TryCatch(async () =>
            {
                ValidateOnChangeAccountSettings(changeAccountSettingsRequest);
                await this.cloudApiBroker.ChangeAccountSettingsAsync(changeAccountSettingsRequest);
            });

        public Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest) =>
            TryCatch<List<TranslationTerm>>(async () =>
            {
                // Rejects a null request, then a missing Agreements value, before the broker is
                // called.
                ValidateOnGetUnacceptedAgreements(agreementRequest);
                return await this.cloudApiBroker.GetUnacceptedAgreementsAsync(agreementRequest)
                    .ConfigureAwait(false);
            });

        public Task AcceptAgreementsAsync(AgreementRequest agreementRequest) =>
            TryCatch(async () =>
            {
                ValidateOnAcceptAgreements(agreementRequest);
                await this.cloudApiBroker.AcceptAgreementsAsync(agreementRequest);
            });

        public Task DeleteAccountAsync() =>
            TryCatch(async () =>
            {
                await this.cloudApiBroker.DeleteAccountAsync();
            });

        /// <summary>
        /// Query string and token pass through unchecked; if the broker throws
        /// OperationCanceledException, it is not an Xeption, so it reaches the final clause and
        /// comes back wrapped in CloudApiServiceException.
        /// </summary>
        public Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
            TryCatch<PagedContentManagementResult<T>>(async () => 
            {
                return await this.cloudApiBroker.GetPagedContentAsync<T>(queryString, cancellationToken);
            });

        public Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
            TryCatch<ContentManagementResult<T>>(async () =>
            {
                return await this.cloudApiBroker.GetContentAsync<T>(queryString, cancellationToken)
                    .ConfigureAwait(false);
            });

        public Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken) =>
            TryCatch<string>(async () =>
            {
                return await this.cloudApiBroker.GetRawContentAsync(queryString, cancellationToken)
                    .ConfigureAwait(false);
            });

        /// <summary>
        /// Stores the broker as given; every method reads it when it runs.
        /// </summary>
        public CloudApiService(ICloudApiBroker cloudApiBroker)
        {
            this.cloudApiBroker = cloudApiBroker;
        }

        /// <summary>
        /// Signatures for the lambdas passed to the two TryCatch overloads: one for calls with no
        /// result, one for calls that return a value.
        /// </summary>
        delegate Task ReturningNothingFunction();
        delegate Task<T> ReturningCloudApiFunction<T>();

        /// <summary>
        /// Runs a no-result operation and maps its exceptions; clauses are tried top to bottom, so
        /// specific types must stay above the Xeption and Exception clauses that would otherwise
        /// take them.
        /// </summary>
        private async static Task TryCatch(ReturningNothingFunction returningNothingFunction)
        {
            try
            {
                // ConfigureAwait(false) lets the continuation, and so the catch clauses, run
                // without returning to the caller's synchronization context.
                await returningNothingFunction().ConfigureAwait(false);
            }
            catch (InvalidCloudApiException invalidCloudApiException)
            {
                // Errors collected by Validate become CloudApiValidationException, with the
                // parameter messages kept on the inner exception.
                throw new CloudApiValidationException(invalidCloudApiException);
            }
            catch (HttpRequestException httpRequestException) when (httpRequestException.Message.Contains("internet", StringComparison.OrdinalIgnoreCase)
                || httpRequestException.Message.Contains("host", StringComparison.OrdinalIgnoreCase))
            {
                // Reached only when the HttpRequestException message mentions internet or host in
                // any casing, as in a message like "No such host is known"; it is reported as a
                // validation error carrying NoInternetConnectionException, and other
                // HttpRequestExceptions go on to the final clause.
                var noInternetConnectionException = new NoInternetConnectionException();
                throw new CloudApiValidationException(noInternetConnectionException);
            }
            catch (RefreshTokenExpiredException refreshTokenExpiredException)
            {
                // An expired refresh token is reported as a validation error rather than as a
                // service failure.
                throw new CloudApiValidationException(refreshTokenExpiredException);
            }
            catch (Xeption xeption)
            {
                // Any other Xeption, including ones raised by the broker, is treated as a
                // validation error too.
                throw new CloudApiValidationException(xeption);
            }
            catch (Exception exception)
            {

                // Everything else, such as NotSupportedException from SubmitReportAsync or a
                // non-matching HttpRequestException, is wrapped twice:
                // FailedCloudApiServiceException inside CloudApiServiceException.
                var failedCloudApiServiceException = new FailedCloudApiServiceException(exception);

                throw new CloudApiServiceException(failedCloudApiServiceException);
            }
        }

        /// <summary>
        /// Same mapping for operations that return a value, but with no separate clauses for
        /// InvalidCloudApiException or RefreshTokenExpiredException; those reach whichever later
        /// clause matches their type.
        /// </summary>
        private async static Task<T> TryCatch<T>(ReturningCloudApiFunction<T> returningCloudApiFunction)
        {
            try
            {
                return await returningCloudApiFunction().ConfigureAwait(false);
            }
            catch (HttpRequestException httpRequestException) when (httpRequestException.Message.Contains("internet", StringComparison.OrdinalIgnoreCase) 
                || httpRequestException.Message.Contains("host", StringComparison.OrdinalIgnoreCase))
            {
                var noInternetConnectionException = new NoInternetConnectionException();
                throw new CloudApiValidationException(noInternetConnectionException);
            }
            catch (Xeption xeption)
            {
                throw new CloudApiValidationException(xeption);
            }
            catch (Exception exception)
            {
                var failedCloudApiServiceException = new FailedCloudApiServiceException(exception);

                throw new CloudApiServiceException(failedCloudApiServiceException);
            }
        }

        public Task<Firmware> GetFirmwareAsync(string id) =>
            TryCatch<Firmware>(async () =>
            {
                // Rejects only a null id; the broker receives any non-null string, including an
                // empty one.
                ValidateOnGetById(id);
                return await this.cloudApiBroker.GetFirmwareAsync(id);
            });

        public Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest) =>
            TryCatch<List<Firmware>>(async () =>
            {
                // Only the request itself is checked; its four properties are passed to the broker
                // without checks.
                ValidateOnGetFirmwares(firmwareRequest);

                return await this.cloudApiBroker.GetFirmwaresAsync(
                    firmwareRequest.RegexPattern,
                    firmwareRequest.Type,
                    firmwareRequest.BoardType,
                    firmwareRequest.DistributionType);
            });

        public Task<FirmwareRelease> GetFirmwareReleaseAsync(string id) =>
            TryCatch<FirmwareRelease>(async () =>
            {
                ValidateOnGetById(id);
                return await this.cloudApiBroker.GetFirmwareReleaseAsync(id);
            });

        public Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType) =>
            TryCatch<FirmwareRelease>(async () =>
            {
                // Unknown counts as missing, so the broker is never asked for the latest release
                // of an Unknown peripheral.
                ValidatePeripheralType(peripheralType);
                return await this.cloudApiBroker.GetLatestFirmwareReleaseAsync(peripheralType);
            });

        public Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField) =>
            TryCatch<DeviceSettingMetadataMediaCollection>(async () =>
            {
                // Both arguments are forwarded without validation.
                return await this.cloudApiBroker.SearchMediaAsync(expression, includeField)
                    .ConfigureAwait(false);
            });

        public Task<Document> GetModuleAsync(string id) =>
            TryCatch<Document>(async () =>
            {
                ValidateOnGetById(id);

                return await this.cloudApiBroker.GetModuleAsync(id);
            });

        public Task<List<Document>> GetModulesAsync(string nameStartsWith) =>
            TryCatch<List<Document>>(async () =>
            {
                // A null prefix is rejected, but an empty string passes, because a string uses the
                // object overload of IsInvalid, which checks only for null.
                ValidateOnGetModules(nameStartsWith);
                 
                return await this.cloudApiBroker.GetModulesAsync(nameStartsWith);
            });

        /// <summary>
        /// Not wrapped in TryCatch and not validated, so whatever the broker throws reaches the
        /// caller unchanged.
        /// </summary>
        public async Task<Preset[]> SynchronizePresetsAsync(Preset[] presets) =>
            await this.cloudApiBroker.SynchronizePresetsAsync(presets).ConfigureAwait(false);

        /// <summary>
        /// Likewise unwrapped; since is not checked, so even the default DateTime is passed on as
        /// is.
        /// </summary>
        public async Task<Preset[]> GetPresetChangesSinceAsync(DateTime since) =>
            await this.cloudApiBroker.GetPresetChangesSinceAsync(since).ConfigureAwait(false);

        public Task SubmitReportAsync(SubmitReportRequest request, IEnumerable<FileInfo> attachments = default) =>
            TryCatch(async () =>
            {
                // A missing attachment list is treated as empty, and the form then carries only
                // the JSON part.
                if (attachments == null)
                {
                    attachments = Enumerable.Empty<FileInfo>();
                }

                // Disposing the form when the lambda ends, after the broker call completes, also
                // disposes the parts added to it, including the file streams.
                using var form = new MultipartFormDataContent();

                // The whole request is serialized with default System.Text.Json options into one
                // text part named submitReportRequestJson.
                form.Add(new StringContent(JsonSerializer.Serialize(request)), "submitReportRequestJson");

                foreach (var file in attachments)
                {
                    var stream = new StreamContent(file.OpenRead());
                    // The content type comes from the end of the extension, ignoring case. For
                    // example, "photo.JPG" has Extension ".JPG", which ends with "jpg", so it is
                    // sent as image/jpeg, and png maps to image/png. Any other ending, such as
                    // ".gif", throws NotSupportedException, which TryCatch reports as
                    // CloudApiServiceException.
                    stream.Headers.ContentType = new MediaTypeHeaderValue(
                        file.Extension.EndsWith("png", StringComparison.OrdinalIgnoreCase)
                        ? "image/png"
                        : file.Extension.EndsWith("jpg", StringComparison.OrdinalIgnoreCase)
                        ? "image/jpeg"
                        : file.Extension.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)
                        ? "image/jpeg"
                        : throw new NotSupportedException());
                    // All files share the part name "attachments" and keep their own file names.
                    form.Add(stream, "attachments", file.Name);
                }

                await this.cloudApiBroker.SubmitReportAsync(form);
            });

        public Task SyncCompressedPacketAsync(byte[] compressedSyncPacket) =>
            TryCatch(async () =>
            {
                // A null packet is rejected, but an empty array passes, since byte[] uses the
                // object overload of IsInvalid.
                ValidateOnSync(compressedSyncPacket);

                await this.cloudApiBroker.SyncCompressedPacketAsync(compressedSyncPacket)
                    .ConfigureAwait(false);
            });

        public Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime cutoffDate) =>
            TryCatch<List<TranslationTerm>>(async () =>
            {
                // Both checks run in one Validate call, so a null or empty tag list and a default
                // cutoff date are reported together.
                ValidateOnGetTranslations(tags, cutoffDate);
                return await this.cloudApiBroker.GetTranslationsAsync(tags, cutoffDate)
                    .ConfigureAwait(false);
            });

        /// <summary>
        /// The request is checked for null in its own call first, because reading OldPassword from
        /// a null request would throw NullReferenceException and surface as a service failure. The
        /// second call then gathers both password errors: with both passwords null, one exception
        /// carries entries for OldPassword and NewPassword.
        /// </summary>
        private static void ValidateOnChangePassword(ChangePasswordRequest changePasswordRequest)
        {
            Validate(
                (Rule: IsInvalid(changePasswordRequest, "ChangePasswordRequest"), Parameter: "ChangePasswordRequest"));

            Validate(
                (Rule: IsInvalid(changePasswordRequest.OldPassword, "OldPassword"), Parameter: "OldPassword"),
                (Rule: IsInvalid(changePasswordRequest.NewPassword, "NewPassword"), Parameter: "NewPassword"));
        }

        private static void ValidateOnChangeAccountSettings(ChangeAccountSettingsRequest changeAccountSettingsRequest)
        {
            Validate(
               (Rule: IsInvalid(changeAccountSettingsRequest, "ChangeAccountSettingsRequest"), Parameter: "ChangeAccountSettingsRequest"));
            
            Validate(
                (Rule: IsInvalid(changeAccountSettingsRequest.SettingTypes), Parameter: "SettingTypes"));

            // Each selected flag requires its field. With Name | Country, FirstName and CountryId
            // are checked and CustomerId is not; with None, the earlier check has already thrown.
            if (changeAccountSettingsRequest.SettingTypes.HasFlag(SettingTypes.Name))
            {
                Validate(
                    (Rule: IsInvalid(changeAccountSettingsRequest.FirstName, "FirstName"), Parameter: "FirstName"));
            }

            if (changeAccountSettingsRequest.SettingTypes.HasFlag(SettingTypes.Country))
            {
                Validate(
                    (Rule: IsInvalid(changeAccountSettingsRequest.CountryId, "CountryId"), Parameter: "CountryId"));
            }

            if (changeAccountSettingsRequest.SettingTypes.HasFlag(SettingTypes.Customer))
            {
                Validate(
                    (Rule: IsInvalid(changeAccountSettingsRequest.CustomerId, "CustomerId"), Parameter: "CustomerId"));
            }
        }

        /// <summary>
        /// Same two-step order as ValidateOnAcceptAgreements: the request first, then its
        /// Agreements, so the property is never read from a null request.
        /// </summary>
        private static void ValidateOnGetUnacceptedAgreements(AgreementRequest agreementRequest)
        {
            Validate(
                    (Rule: IsInvalid(agreementRequest, "AgreementRequest"), Parameter: "AgreementRequest"));

            Validate(
                    (Rule: IsInvalid(agreementRequest.Agreements, "Agreements"), Parameter: "Agreements"));
        }

        private static void ValidateOnAcceptAgreements(AgreementRequest agreementRequest)
        {
            Validate(
                    (Rule: IsInvalid(agreementRequest, "AgreementRequest"), Parameter: "AgreementRequest"));

            Validate(
                    (Rule: IsInvalid(agreementRequest.Agreements, "Agreements"), Parameter: "Agreements"));
        }

        private static void ValidateOnSync(byte[] compressedSyncPacket)
        {
            Validate(
                (Rule: IsInvalid(compressedSyncPacket, nameof(compressedSyncPacket)), Parameter: nameof(compressedSyncPacket)));
        }

        private static void ValidateOnGetTranslations(List<string> tags, DateTime cutoffDate)
        {
            Validate(
                (Rule: IsInvalid(tags, nameof(tags)), Parameter: nameof(tags)),
                (Rule: IsInvalid(cutoffDate, nameof(cutoffDate)), Parameter: nameof(cutoffDate)));
        }

        private static void ValidateOnGetById(string id)
        {
            Validate(
                (Rule: IsInvalid(id, nameof(id)), Parameter: nameof(id)));
        }

        private static void ValidatePeripheralType(PeripheralType peripheralType)
        {
            Validate(
                (Rule: IsInvalid(peripheralType), Parameter: nameof(peripheralType)));
        }

        private static void ValidateOnGetModules(string nameStartsWith)
        {
            Validate(
                (Rule: IsInvalid(nameStartsWith, nameof(nameStartsWith)), Parameter: nameof(nameStartsWith)));
        }

        private static void ValidateOnGetFirmwares(FirmwareRequest firmwareRequest)
        {
            Validate(
                (Rule: IsInvalid(firmwareRequest, "FirmwareRequest"), Parameter: "FirmwareRequest"));
        }

        /// <summary>
        /// Rule objects are anonymous instances read through dynamic, and Validate uses only their
        /// Condition and Message members. None means no setting was chosen.
        /// </summary>
        private static dynamic IsInvalid(SettingTypes settingTypes) => new
        {
            Condition = settingTypes == SettingTypes.None,
            Message = "Setting type is required"
        };

        private static dynamic IsInvalid(PeripheralType peripheralType) => new
        {
            Condition = peripheralType == PeripheralType.Unknown,
            Message = "Peripheral type is required"
        };

        /// <summary>
        /// The fallback for any reference or boxed value: only null fails, so empty strings and
        /// arrays pass.
        /// </summary>
        private static dynamic IsInvalid(object @object, string parameter) => new
        {
            Condition = @object is null,
            Message = $"{parameter} is required"
        };

        /// <summary>
        /// Chosen for List&lt;string&gt; arguments. A null list gives a null Count, and both null
        /// and 0 match the pattern, so an empty tags list fails just like a null one.
        /// </summary>
        private static dynamic IsInvalid(List<string> objects, string parameter) => new
        {
            Condition = objects?.Count is null or 0,
            Message = $"{parameter} is required"
        };

        /// <summary>
        /// Only the default DateTime value counts as missing; any other date passes.
        /// </summary>
        private static dynamic IsInvalid(DateTime dateTime, string parameter) => new
        {
            Condition = dateTime == default(DateTime),
            Message = $"{parameter} is required"
        };

        /// <summary>
        /// Collects every failing rule before throwing, so callers see all the problems from one
        /// call at once.
        /// </summary>
        private static void Validate(
            params (dynamic Rule, string Parameter)[] validations)
        {
            var invalidCloudApiException = new InvalidCloudApiException();

            foreach ((dynamic rule, string parameter) in validations)
            {
                // Only a Condition equal to true records an error.
                if (rule.Condition is true)
                {
                    // Stores the message under the parameter name, so entries are keyed by
                    // argument.
                    invalidCloudApiException.UpsertDataList(
                        key: parameter,
                        value: rule.Message);
                }
            }

            // Throws only if at least one rule failed; otherwise Validate returns and the caller
            // goes on to the broker.
            invalidCloudApiException.ThrowIfContainsErrors();
        }
    }
}
