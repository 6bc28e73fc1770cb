/*
 * Provides a versioned cloud API service in which many operations throw NotSupportedException,
 * agreement tracking runs against local storage, and firmware, module, sync and translation calls
 * go to the cloud broker. For agreements, the service reads or writes a per-user setting that
 * holds the newest Modified date among the requested terms. It then compares stored term dates
 * against that setting. Each cloud call validates its arguments inside a lambda and then calls the
 * broker. A TryCatch wrapper turns whatever is thrown into either a CloudApiValidationException or
 * a CloudApiServiceException.
 */
#nullable enable
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Services.Foundations.CloudApis
{
    internal class CloudApiServiceV1 : ICloudApiService
    {
        /// <summary>
        /// Prefix of the per-user setting key; with a user id of 42 the key becomes
        /// "LastTimeAgreed_42".
        /// </summary>
        private const string LastTimeAgreed = nameof(LastTimeAgreed);

        private readonly ICloudApiBroker cloudApiBroker;
        private readonly ISecureStorageBroker secureStorageBroker;
        private readonly IDateTimeBroker dateTimeBroker;
        private readonly IDeviceInfoBroker deviceInfoBroker;
        private readonly ISysaNexStorageBroker sysaNexStorageBroker;
        /// <summary>
        /// Supplies the App value stamped as AppId on every agreement event.
        /// </summary>
        private readonly CloudApiConfiguration cloudApiConfiguration;

        /// <summary>
        /// These expression-bodied members are not async, so the exception is thrown at call time
        /// rather than returned as a faulted Task.
        /// </summary>
        public Task<UserInfoResponse> GetUserInfoAsync() =>
            throw new NotSupportedException();

        public Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest) =>
            throw new NotSupportedException();

        public Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest) =>
            throw new NotSupportedException();

        /// <summary>
        /// Returns the requested agreements the user still has to accept, judged by comparing
        /// stored term Modified dates with the date saved by AcceptAgreementsAsync.
        /// </summary>
        public async Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest)
        {
            DateTime latestModifiedAgreement;

            Models.User currentUser = await GetCurrentUserAsync();

            string settingKey = LastTimeAgreed + "_" + currentUser.Id;

            Setting? setting =
                await this.sysaNexStorageBroker.SelectSettingByIdAsync(settingKey).ConfigureAwait(false);

            // Only requested ids that exist among the stored translation terms survive this
            // filter.
            List<TranslationTerm> relevantTerms = this.sysaNexStorageBroker
                .SelectAllTranslationTerms()
                .Where(term => agreementRequest.Agreements.Contains(term.Id))
                .ToList();

            // No saved setting means the user has never accepted anything.
            if (setting is null)
            {
                // Each requested id is returned as a bare term carrying only its Id, including ids
                // with no stored term.
                return agreementRequest.Agreements.Select(agreement => new TranslationTerm { Id = agreement }).ToList();
            }

            // The setting was written with the current culture's DateTime.ToString, and TryParse
            // reads it with the current culture. If parsing fails, the out value is
            // DateTime.MinValue, so any stored term counts as newer.
            DateTime.TryParse(setting.Value, out latestModifiedAgreement);

            // A one-minute tolerance applies. With a stored 10:00:00, a term modified at 10:00:30
            // is ignored and one at 10:01:30 triggers a return. In that case all relevant terms
            // are returned, not just the newer ones.
            if (relevantTerms.Count > 0 && relevantTerms.Any(a => a.Modified > latestModifiedAgreement.AddMinutes(1)))
            {
                return relevantTerms;
            }

            return [];
        }

        /// <summary>
        /// Records acceptance by saving the newest Modified date of the requested stored terms,
        /// then logs one acceptance event per requested id.
        /// </summary>
        public async Task AcceptAgreementsAsync(AgreementRequest agreementRequest)
        {
            // The offset is dropped; only the DateTime part is kept for the setting and event
            // timestamps.
            DateTime now = this.dateTimeBroker.GetCurrentDateTimeOffset().DateTime;

            Models.User currentUser = await GetCurrentUserAsync();

            string settingKey = LastTimeAgreed + "_" + currentUser.Id;

            List<TranslationTerm> possiblyUnacceptedAgreements = this.sysaNexStorageBroker
                .SelectAllTranslationTerms()
                .Where(term => agreementRequest.Agreements.Contains(term.Id))
                .ToList();

            Setting? setting =
                await this.sysaNexStorageBroker.SelectSettingByIdAsync(settingKey).ConfigureAwait(false);

            // The saved value is the latest term date, not the acceptance time, because
            // GetUnacceptedAgreementsAsync compares it against term dates. With no matching stored
            // terms it is DateTime.MinValue.
            DateTime latestAgreementDate = possiblyUnacceptedAgreements.Count == 0
                ? DateTime.MinValue
                : possiblyUnacceptedAgreements.Max(a => a.Modified);

            // The setting is inserted the first time and updated afterwards, so each user keeps a
            // single row under the same key.
            if (setting is null)
            {
                setting = new Setting
                {
                    Id = settingKey,
                    Value = latestAgreementDate.ToString(),
                    Description = "Last time user accepted agreements",
                    Created = now,
                    Modified = now
                };

                await this.sysaNexStorageBroker.InsertSettingAsync(setting);
            }
            else
            {
                setting.Value = latestAgreementDate.ToString();
                setting.Modified = now;
                await this.sysaNexStorageBroker.UpdateSettingAsync(setting);
            }

            // Events are written for every requested id, including ids with no stored term. Each
            // event gets a fresh Guid, and Created and SyncedAt are both set to the same now.
            foreach (string agreement in agreementRequest.Agreements)
            {
                await this.sysaNexStorageBroker.InsertEventAsync(new()
                {
                    Id = Guid.NewGuid().ToString(),
                    What = $"User Accepted Agreement: {agreement}",
                    Created = now,
                    SyncedAt = now,
                    EventTypeId = (long)ClientEventType.EulaAcknowledgement,
                    UserId = currentUser.Id,
                    ClientId = this.deviceInfoBroker.GetCurrentClientId(),
                    AppId = this.cloudApiConfiguration.App
                });
            }
        }

        /// <summary>
        /// Resolves the user in two steps: it loads the secure credential stored under the current
        /// client id, then loads the user by the credential's CurrentUserId.
        /// </summary>
        private async Task<Models.User> GetCurrentUserAsync()
        {
            BionicCredential bionicCredentials = await
                this.secureStorageBroker.SelectBionicCredentialAsync(this.deviceInfoBroker.GetCurrentClientId()).ConfigureAwait(false);

            return await this.sysaNexStorageBroker.SelectUserByIdAsync(bionicCredentials.CurrentUserId).ConfigureAwait(false);
        }

        public Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
            throw new NotSupportedException("This call is not supported in the current version of the API");

        public Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
            throw new NotSupportedException("This call is not supported in the current version of the API");

        public Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken) =>
            throw new NotSupportedException("This call is not supported in the current version of the API");
        /// <summary>
        /// Stores the injected brokers and configuration; no checks are made here.
        /// </summary>
        public CloudApiServiceV1(
            ICloudApiBroker cloudApiBroker,
            ISecureStorageBroker secureStorageBroker,
            IDateTimeBroker dateTimeBroker,
            IDeviceInfoBroker deviceInfoBroker,
            ISysaNexStorageBroker sysaNexStorageBroker,
            CloudApiConfiguration cloudApiConfiguration)
        {
            this.cloudApiBroker = cloudApiBroker;
            this.secureStorageBroker = secureStorageBroker;
            this.dateTimeBroker = dateTimeBroker;
            this.deviceInfoBroker = deviceInfoBroker;
            this.sysaNexStorageBroker = sysaNexStorageBroker;
            this.cloudApiConfiguration = cloudApiConfiguration;
        }

        private delegate Task ReturningNothingFunction();

        /// <summary>
        /// Catch clauses are tested in order and the first match wins, so the specific mappings
        /// must stay above the final Exception clause. Validation failures, connectivity failures,
        /// expired refresh tokens and any Xeption become CloudApiValidationException. Everything
        /// else is wrapped twice, into FailedCloudApiServiceException and then
        /// CloudApiServiceException.
        /// </summary>
        private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
        {
            try
            {
                await returningNothingFunction().ConfigureAwait(false);
            }
            catch (InvalidCloudApiException invalidCloudApiException)
            {
                throw new CloudApiValidationException(invalidCloudApiException);
            }
            catch (Exception exception) when (exception is HttpRequestException httpRequestException
                && (httpRequestException.Message.Contains(
                    value: "internet",
                    comparisonType: StringComparison.CurrentCultureIgnoreCase) ||
                    httpRequestException.Message.Contains(
                    value: "host",
                    comparisonType: StringComparison.CurrentCultureIgnoreCase)))
            {
                throw new CloudApiValidationException(new NoInternetConnectionException());
            }
            catch (RefreshTokenExpiredException refreshTokenExpiredException)
            {
                throw new CloudApiValidationException(refreshTokenExpiredException);
            }
            catch (Xeptions.Xeption cloudApiDependencyValidationException)
            {
                throw new CloudApiValidationException(cloudApiDependencyValidationException);
            }
            catch (Exception exception)
            {
                var failedCloudApiServiceException = new FailedCloudApiServiceException(exception);

                throw new CloudApiServiceException(failedCloudApiServiceException);
            }
        }

        private delegate Task<T> ReturningCloudApiFunction<T>();

        /// <summary>
        /// Generic counterpart for calls that return a value. It has no dedicated clauses for
        /// InvalidCloudApiException or RefreshTokenExpiredException, so those reach the Xeption
        /// clause or the final one depending on their type.
        /// </summary>
        private async Task<T> TryCatch<T>(ReturningCloudApiFunction<T> returningCloudApiFunction)
        {
            try
            {
                return await returningCloudApiFunction().ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is HttpRequestException httpRequestException
                && (httpRequestException.Message.Contains(
                    value: "internet",
                    comparisonType: StringComparison.CurrentCultureIgnoreCase) ||
                    httpRequestException.Message.Contains(
                    value: "host",
                    comparisonType: StringComparison.CurrentCultureIgnoreCase)))
            {
                throw new CloudApiValidationException(new NoInternetConnectionException());
            }
            catch (Xeptions.Xeption cloudApiDependencyValidationException)
            {
                throw new CloudApiValidationException(cloudApiDependencyValidationException);
            }
            catch (Exception exception)
            {
                var failedCloudApiServiceException = new FailedCloudApiServiceException(exception);

                throw new CloudApiServiceException(failedCloudApiServiceException);
            }
        }

        public Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField) =>
            throw new NotSupportedException("This call is not supported in the current version of the API");

        public Task<Preset[]> SynchronizePresetsAsync(Preset[] presets) =>
            throw new NotSupportedException();

        public Task<Preset[]> GetPresetChangesSinceAsync(DateTime since) =>
            throw new NotSupportedException();

        public Task SubmitReportAsync(SubmitReportRequest submitReportRequest, IEnumerable<FileInfo> attachments) =>
            throw new NotSupportedException();

        public Task DeleteAccountAsync() =>
            throw new NotSupportedException();

        public Task<FirmwareRelease> GetFirmwareReleaseAsync(string id) =>
            throw new NotSupportedException();

        public Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType) =>
            throw new NotSupportedException();

        /// <summary>
        /// Validation runs inside the lambda, so its exception passes through TryCatch and comes
        /// out as a CloudApiValidationException.
        /// </summary>
        public Task<Firmware> GetFirmwareAsync(string id) =>
            TryCatch(async () =>
            {
                ValidateOnGetById(id);
                return await this.cloudApiBroker.GetFirmwareAsync(id);
            });

        public Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest) =>
            TryCatch(async () =>
            {
                ValidateOnGetFirmwares(firmwareRequest);
                // Only a null request is rejected; the individual request fields reach the broker
                // unchecked.
                return await this.cloudApiBroker.GetFirmwaresAsync(firmwareRequest.RegexPattern,
                    firmwareRequest.Type, firmwareRequest.BoardType, firmwareRequest.DistributionType);
            });

        public Task<Document> GetModuleAsync(string id) =>
            TryCatch(async () =>
            {
                ValidateOnGetById(id);
                return await this.cloudApiBroker.GetModuleAsync(id);
            });

        public Task<List<Document>> GetModulesAsync(string nameStartsWith) =>
            TryCatch(async () =>
            {
                ValidateOnGetModules(nameStartsWith);
                return await this.cloudApiBroker.GetModulesAsync(nameStartsWith);
            });

        /// <summary>
        /// The lambda returns no value, so overload resolution picks the non-generic TryCatch,
        /// which also maps RefreshTokenExpiredException.
        /// </summary>
        public Task SyncCompressedPacketAsync(byte[] compressedSyncPacket) =>
            TryCatch(async () =>
            {
                ValidateOnSync(compressedSyncPacket);
                await this.cloudApiBroker.SyncCompressedPacketV1Async(compressedSyncPacket).ConfigureAwait(false);
            });

        public Task<List<TranslationTerm>> GetTranslationsAsync(
            List<string> tags,
            DateTime cutoffDate) =>
            TryCatch(async () =>
            {
                ValidateOnGetTranslations(tags, cutoffDate);

                // This call uses the broker's V1 translation endpoint; the returned terms are then
                // edited in place.
                List<TranslationTerm> result = await
                    cloudApiBroker.GetTranslationsV1Async(tags, cutoffDate).ConfigureAwait(false);

                foreach (TranslationTerm translationTerm in result)
                {
                    foreach (Translation translation in translationTerm.Translations)
                    {
                        // Language ids are normalised to specific culture names. "zh" and
                        // "zh-Hans" both become "zh-Hans", while for example "de" becomes "de-DE"
                        // through CreateSpecificCulture. An unknown name throws
                        // CultureNotFoundException, which the general clause wraps as a
                        // CloudApiServiceException.
                        translation.LanguageId = translation.LanguageId switch
                        {
                            "zh" => "zh-Hans",        // Chinese (Mandarin), latest format
                            "zh-Hans" => "zh-Hans",   // Chinese (Mandarin), legacy format
                            _ => CultureInfo.CreateSpecificCulture(translation.LanguageId).Name
                        };
                    }
                }

                return result;
            });

        /// <summary>
        /// The byte array binds to the object overload, so only null is rejected and an empty array
        /// passes.
        /// </summary>
        private static void ValidateOnSync(byte[] compressedSyncPacket)
        {
            Validate((Rule: IsInvalid(compressedSyncPacket, nameof(compressedSyncPacket)),
                Parameter: nameof(compressedSyncPacket)));
        }

        /// <summary>
        /// Both rules are checked before anything is thrown. A null or empty tags list and a
        /// default cutoffDate (DateTime.MinValue) are reported together in one exception.
        /// </summary>
        private static void ValidateOnGetTranslations(
            List<string> tags,
            DateTime cutoffDate) =>
            Validate((Rule: IsInvalid(tags, nameof(tags)),
                Parameter: nameof(tags)),
            (Rule: IsInvalid(cutoffDate, nameof(cutoffDate)),
                Parameter: nameof(cutoffDate)));

        /// <summary>
        /// The string binds to the object overload, so only null fails; an empty string is passed
        /// on to the broker.
        /// </summary>
        private static void ValidateOnGetById(string id) => Validate((Rule: IsInvalid(id, nameof(id)), Parameter: nameof(id)));
        private static void ValidateOnGetModules(string nameStartsWith) => Validate((Rule: IsInvalid(nameStartsWith, nameof(nameStartsWith)), Parameter: nameof(nameStartsWith)));

        /// <summary>
        /// The error key is the type name "FirmwareRequest", not the parameter name.
        /// </summary>
        private static void ValidateOnGetFirmwares(FirmwareRequest firmwareRequest) => Validate((Rule: IsInvalid(firmwareRequest, nameof(FirmwareRequest)), Parameter: nameof(FirmwareRequest)));

        private static dynamic IsInvalid(SettingTypes settingTypes) =>
               new
               {
                   Condition = settingTypes.HasFlag(SettingTypes.None),
                   Message = "Setting type is required"
               };
        /// <summary>
        /// Each rule is an anonymous object returned as dynamic; Validate reads its Condition and
        /// Message through runtime binding.
        /// </summary>
        private static dynamic IsInvalid(object @object, string parameter) =>
              new
              {
                  Condition = @object == null,
                  Message = $"{parameter} is required"
              };

        /// <summary>
        /// This rule rejects both null and an empty list; for example, a list holding only "menu"
        /// passes.
        /// </summary>
        private static dynamic IsInvalid(List<string> objects, string parameter) =>
              new
              {
                  Condition = objects is null || objects.Count== 0,
                  Message = $"{parameter} is required"
              };

        private static dynamic IsInvalid(DateTime dateTime, string parameter) =>
              new
              {
                  Condition = dateTime == default,
                  Message = $"{parameter} is required"
              };

        /// <summary>
        /// Every failing rule is recorded under its parameter name, so one call reports all
        /// problems at once.
        /// </summary>
        private static void Validate(params (dynamic Rule, string Parameter)[] validations)
        {
            var invalidCloudApiException = new InvalidCloudApiException();

            foreach ((dynamic rule, string parameter) in validations)
            {
                if (rule.Condition)
                {
                    invalidCloudApiException.UpsertDataList(
                        key: parameter,
                        value: rule.Message);
                }
            }

            // The exception is thrown only when at least one rule added an entry; otherwise the
            // method returns normally.
            invalidCloudApiException.ThrowIfContainsErrors();
        }
    }
}
