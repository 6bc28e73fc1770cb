/*
 * Fronts the cloud API service: each public method hands its work to one of two TryCatch helpers,
 * which first refresh the access token if it has expired and then run the call. A validation
 * failure caused by an expired refresh token clears the stored credentials and is rethrown
 * unchanged. Other Xeption failures become AuthenticationClientException, and everything else
 * becomes CloudApiClientException. Besides plain forwarding, the client builds agreement requests
 * in the current language, uploads a compressed sync packet stamped with the current client id,
 * and refreshes translation terms once a day has passed since the cut-off date kept in local
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.Authentications.Exceptions;
using Dalreren.Sysanex.Common.Models.Clients.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Services.Foundations.AccessTokens;
using Dalreren.Sysanex.Common.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;
using Dalreren.Sysanex.Common.Services.Foundations.Localizations;
using Dalreren.Sysanex.Common.Services.SyncPackets;
using Dalreren.Sysanex.Common.Services.Translations;
using Dalreren.Sysanex.Common.Brokers.Storages;

namespace Dalreren.Sysanex.Common.Clients.CloudApis
{
    internal class CloudApiClient : ICloudApiClient
    {
        private readonly ISyncPacketService syncPacketService;
        private readonly ITranslationService translationService;
        private readonly ILocalizationService localizationService;
        private readonly IDeviceInfoService deviceInfoService;
        private readonly ICloudApiService cloudApiService;
        private readonly ILocalStorageBroker localStorageBroker;
        private readonly IAccessTokenService accessTokenService;
        /// <summary>
        /// UpdateTranslationsAsync overwrites TranslationCutOffDate on this shared configuration
        /// whenever a stored date exists.
        /// </summary>
        private readonly CloudApiConfiguration cloudApiConfiguration;

        public async Task<UserInfoResponse> GetUserInfoAsync()
        {
            return await TryCatch(async () =>
            {
                // ConfigureAwait(false) lets the continuation run off the caller's synchronization
                // context.
                return await this.cloudApiService.GetUserInfoAsync().ConfigureAwait(false);
            });
        }

        public async Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest)
        {
            await TryCatch(async () =>
            {
                await this.cloudApiService.ChangePasswordAsync(changePasswordRequest).ConfigureAwait(false);
            });
        }

        public async Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest)
        {
            await TryCatch(async () =>
            {
                await this.cloudApiService.ChangeAccountSettingsAsync(changeAccountSettingsRequest).ConfigureAwait(false);
            });
        }

        public async Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(List<string> agreements)
        {
            return await this.TryCatch(async () =>
            {
                // The language is read inside TryCatch, after the token refresh, so a failure
                // while looking it up is translated too.
                AgreementRequest agreementRequest = new AgreementRequest
                {
                    LanguageId = this.localizationService.GetCurrentLanguage().Id,
                    Agreements = agreements,
                };

                return await this.cloudApiService.GetUnacceptedAgreementsAsync(agreementRequest).ConfigureAwait(false);
            });
        }

        public async Task AcceptAgreementsAsync(List<string> agreements)
        {
            await TryCatch(async () =>
            {
                AgreementRequest agreementRequest = new AgreementRequest
                {
                    LanguageId = this.localizationService.GetCurrentLanguage().Id,
                    Agreements = agreements,
                };

                await this.cloudApiService.AcceptAgreementsAsync(agreementRequest).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// The caller's token reaches only the service call; the token refresh inside TryCatch
        /// always uses CancellationToken.None.
        /// </summary>
        public async Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken)
        {
            return await TryCatch(async () =>
                await this.cloudApiService.GetPagedContentAsync<T>(queryString, cancellationToken));
        }

        public async Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken)
        {
            return await TryCatch(async () =>
                await this.cloudApiService.GetContentAsync<T>(queryString, cancellationToken).ConfigureAwait(false));
        }

        public async Task<string> GetRawContentAsync(string querystring, CancellationToken cancellationToken)
        {
            return await TryCatch(async () =>
                await this.cloudApiService.GetRawContentAsync(querystring, cancellationToken).ConfigureAwait(false));
        }

        /// <summary>
        /// The services are stored as given without null checks, so a missing one fails only when a
        /// method uses it, inside TryCatch.
        /// </summary>
        public CloudApiClient(
            ISyncPacketService syncPacketService,
            ITranslationService translationService,
            ILocalizationService localizationService,
            IDeviceInfoService deviceInfoService,
            ICloudApiService cloudApiService,
            ILocalStorageBroker localStorageBroker,
            IAccessTokenService accessTokenService,
            CloudApiConfiguration cloudApiConfiguration)
        {
            this.syncPacketService = syncPacketService;
            this.translationService = translationService;
            this.localizationService = localizationService;
            this.deviceInfoService = deviceInfoService;
            this.cloudApiService = cloudApiService;
            this.localStorageBroker = localStorageBroker;
            this.accessTokenService = accessTokenService;
            this.cloudApiConfiguration = cloudApiConfiguration;
        }

        /// <summary>
        /// Each call first refreshes an expired access token, and a failure there goes through the
        /// same handlers as the call itself.
        /// </summary>
        private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
        {
            try
            {
                await accessTokenService.UpdateAccessTokenIfExpiredAsync(CancellationToken.None).ConfigureAwait(false);
                await returningNothingFunction().ConfigureAwait(false);
            }
            catch (CloudApiValidationException cloudApiValidationException) when (cloudApiValidationException.InnerException is RefreshTokenExpiredException)
            {
                // The stored credentials are cleared before the original exception is rethrown
                // with its stack intact, so callers see the CloudApiValidationException itself.
                this.accessTokenService.RemoveStoredCredentials();
                throw;
            }
            catch (Xeptions.Xeption exception)
            {
                // A Xeption whose inner exception is missing, or is not a Xeption, yields null
                // here.
                throw new AuthenticationClientException(exception.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                // Non-Xeption exceptions are wrapped in a Xeption so the resulting client
                // exception keeps the original error as its cause.
                throw new CloudApiClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }

        /// <summary>
        /// Lambdas that return Task&lt;T&gt; bind to this delegate and the generic TryCatch. Those
        /// that return a plain Task, including ones with a bare return, bind to
        /// ReturningNothingFunction.
        /// </summary>
        private delegate Task<T> ReturningCloudApiFunction<T>();

        /// <summary>
        /// Follows the same flow as the Task overload, returning the service result.
        /// </summary>
        private async Task<T> TryCatch<T>(ReturningCloudApiFunction<T> returningCloudApiFunction)
        {
            try
            {
                await this.accessTokenService.UpdateAccessTokenIfExpiredAsync(CancellationToken.None).ConfigureAwait(false);

                return await returningCloudApiFunction().ConfigureAwait(false);
            }
            catch (CloudApiValidationException cloudApiValidationException) when (cloudApiValidationException.InnerException is RefreshTokenExpiredException)
            {
                this.accessTokenService.RemoveStoredCredentials();
                throw;
            }
            catch (Xeptions.Xeption exception)
            {
                throw new AuthenticationClientException(
                    exception.InnerException as Xeptions.Xeption);
            }
            catch (Exception exception)
            {
                throw new CloudApiClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }

        private delegate Task ReturningNothingFunction();

        public async Task<Firmware> GetFirmwareAsync(string id)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetFirmwareAsync(id));
        }

        public async Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetFirmwaresAsync(firmwareRequest));
        }

        public async Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.SearchMediaAsync(expression, includeField).ConfigureAwait(false));
        }
        
        public async Task<Document> GetModuleAsync(string id)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetModuleAsync(id));
        }

        public async Task<List<Document>> GetModulesAsync(string nameStartsWith)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetModulesAsync(nameStartsWith));
        }

        public async Task<Preset[]> SynchronizePresetsAsync(Preset[] presets)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.SynchronizePresetsAsync(presets));
        }

        public async Task<Preset[]> GetPresetChangesSinceAsync(DateTime since)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetPresetChangesSinceAsync(since).ConfigureAwait(false));
        }

        public async Task<FirmwareRelease> GetFirmwareReleaseAsync(string id)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetFirmwareReleaseAsync(id));
        }

        public async Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType)
        {
            return await this.TryCatch(async () =>
                await this.cloudApiService.GetLatestFirmwareReleaseAsync(peripheralType));
        }

        public async Task DeleteAccountAsync()
        {
            await this.TryCatch(async () =>
                await this.cloudApiService.DeleteAccountAsync());
        }

        /// <summary>
        /// attachments is passed on unchanged, including its default null.
        /// </summary>
        public async Task SubmitReportAsync(SubmitReportRequest submitReportRequest, IEnumerable<FileInfo> attachments = null)
        {
            await this.TryCatch(async () =>
                await this.cloudApiService.SubmitReportAsync(submitReportRequest, attachments));
        }

        public async Task SyncDataAsync()
        {
            await TryCatch(async () =>
            {
                // An empty packet ends the call after only the token refresh, with no device
                // lookup and no upload.
                SyncPacket syncPacket = this.syncPacketService.CreateSyncPacketFromDatabase();
                if (this.syncPacketService.GetSyncPacketDataCount(syncPacket) == 0)
                {
                    return;
                }

                Client client = await this.deviceInfoService.GetCurrentClientAsync().ConfigureAwait(false);
                // The client id is stamped before compression, so it travels inside the uploaded
                // bytes.
                syncPacket.ClientId = client.Id;

                byte[] compressedSyncPacketData = this.syncPacketService.CompressSyncPacket(syncPacket);

                await this.cloudApiService.SyncCompressedPacketAsync(compressedSyncPacketData).ConfigureAwait(false);
                // Marking runs only after the upload returns; a failed upload throws first and
                // leaves the data unmarked.
                await this.syncPacketService.MarkSyncedDataAsPushedAsync(syncPacket).ConfigureAwait(false);
            });
        }

        public async Task UpdateTranslationsAsync()
        {
            await TryCatch(async () =>
            {
                DateTime cutOffDate = this.localStorageBroker.RetrieveTranslationCutOffDate();
                // A default date means nothing is stored, so the configured cut-off stays in use.
                if (cutOffDate != default)
                    this.cloudApiConfiguration.TranslationCutOffDate = cutOffDate;

                // Captured before the request, so the stored cut-off is never later than the start
                // of this download.
                DateTime currentDate = DateTime.UtcNow;

                // Example: with a cut-off of 09:00, a call at 08:59 the next day returns early,
                // while a call at 09:00 fetches terms and stores its own time.
                if (currentDate < this.cloudApiConfiguration.TranslationCutOffDate.AddDays(1))
                    return;

                // Makes one request with a single-element tag list, passing the previous cut-off
                // date.
                List<TranslationTerm> translationTerms = await this.cloudApiService.GetTranslationsAsync(new List<string>(1) { this.cloudApiConfiguration.TranslationTag }, this.cloudApiConfiguration.TranslationCutOffDate).ConfigureAwait(false);

                await this.translationService.UpsertTranslationTermsAsync(translationTerms).ConfigureAwait(false);

                // The date is stored only after the upsert succeeds, so any failure keeps the old
                // cut-off and the next call tries again.
                this.localStorageBroker.StoreTranslationCutOffDate(currentDate);
            });
        }
    }
}
