/*
 * Internal contract for calls to the cloud backend that parallels ICloudApiClient. Agreement calls
 * take an AgreementRequest instead of a string list. It has no UpdateTranslationsAsync or
 * SyncDataAsync. Instead it exposes GetTranslationsAsync, which takes tags and a cutoff date, and
 * SyncCompressedPacketAsync, which takes an already compressed byte array.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Services.Foundations.CloudApis;

internal interface ICloudApiService
{
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(
        string queryString,
        CancellationToken cancellationToken);

    Task<ContentManagementResult<T>> GetContentAsync<T>(
        string queryString,
        CancellationToken cancellationToken);

    Task<string> GetRawContentAsync(
        string queryString,
        CancellationToken cancellationToken);

    Task<UserInfoResponse> GetUserInfoAsync();

    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);

    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);

    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest);

    Task AcceptAgreementsAsync(AgreementRequest agreementRequest);

    /// <summary>
    /// Unlike the client method, attachments has no default, so every caller must pass a value.
    /// </summary>
    Task SubmitReportAsync(
        SubmitReportRequest request,
        IEnumerable<FileInfo> attachments);

    /// <summary>
    /// Expects bytes that are already compressed. ISyncPacketService.CompressSyncPacket returns a
    /// byte array of the matching type.
    /// </summary>
    Task SyncCompressedPacketAsync(byte[] compressedSyncPacket);

    /// <summary>
    /// Returns a TranslationTerm list, the same type that
    /// ITranslationService.UpsertTranslationTermsAsync accepts.
    /// </summary>
    Task<List<TranslationTerm>> GetTranslationsAsync(
        List<string> tags,
        DateTime cutoffDate);
    Task<Document> GetModuleAsync(string id);
    Task<List<Document>> GetModulesAsync(string nameStartsWith);
    Task DeleteAccountAsync();
    Task<Firmware> GetFirmwareAsync(string id);
    Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest);
    Task<FirmwareRelease> GetFirmwareReleaseAsync(string id);
    Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType);
    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField);
    Task<Preset[]> SynchronizePresetsAsync(Preset[] presets);
    Task<Preset[]> GetPresetChangesSinceAsync(DateTime since);
}
