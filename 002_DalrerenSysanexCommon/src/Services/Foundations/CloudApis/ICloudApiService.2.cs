/*
 * Internal contract for cloud API calls. It covers generic content queries by query string,
 * account, password and agreement operations, report submission, compressed sync upload,
 * translations since a cutoff date, module and firmware lookup, media search and preset
 * synchronization.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Services.Foundations.CloudApis;

internal interface ICloudApiService
{
    /// <summary>
    /// The paged, single and raw variants all take a query string. These three content calls are
    /// the only ones that accept a cancellation token.
    /// </summary>
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken);

    Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken);

    Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken);

    Task<UserInfoResponse> GetUserInfoAsync();

    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);

    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);

    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest);

    Task AcceptAgreementsAsync(AgreementRequest agreementRequest);

    Task SubmitReportAsync(SubmitReportRequest submitReportRequest);

    /// <summary>
    /// Expects bytes that are already compressed. ISyncPacketService.CompressSyncPacket returns a
    /// byte array of this kind.
    /// </summary>
    Task SyncCompressedPacketAsync(byte[] compressedSyncPacket);

    Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime cutoffDate);

    Task<Document> GetModuleAsync(string id);

    Task<List<Document>> GetModulesAsync(string nameStartsWith);

    Task<Firmware> GetFirmwareAsync(string id);

    Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest);

    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField);

    /// <summary>
    /// Sends a preset array and receives a preset array back. Both use the qualified Models.Presets
    /// name.
    /// </summary>
    Task<Models.Presets.Preset[]> SynchronizePresetsAsync(Models.Presets.Preset[] presets);

    Task<Models.Presets.Preset[]> GetPresetChangesSinceAsync(DateTime since);
}
