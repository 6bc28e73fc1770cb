/*
 * Declares the caller-facing contract for the cloud backend: account info and settings,
 * agreements, problem reports, translation and data sync, module and firmware lookup, preset
 * synchronization, content queries, media search and account deletion. Every member returns a
 * Task, and only the three content queries accept a CancellationToken.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Clients.CloudApis;

public interface ICloudApiClient
{
    Task<UserInfoResponse> GetUserInfoAsync();

    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);

    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);

    /// <summary>
    /// Agreements are passed as plain string identifiers but answered with TranslationTerm entries
    /// rather than strings.
    /// </summary>
    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(List<string> agreements);

    Task AcceptAgreementsAsync(List<string> agreements);

    /// <summary>
    /// Attachments default to null, so a report can be submitted with no files.
    /// </summary>
    Task SubmitReportAsync(
        SubmitReportRequest submitReportRequest,
        IEnumerable<FileInfo> attachments = null);

    Task UpdateTranslationsAsync();

    Task SyncDataAsync();

    Task<Document> GetModuleAsync(string id);

    Task<List<Document>> GetModulesAsync(string nameStartsWith);

    Task<Firmware> GetFirmwareAsync(string id);

    Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest);

    Task<FirmwareRelease> GetFirmwareReleaseAsync(string id);

    Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType);

    Task<Preset[]> SynchronizePresetsAsync(Preset[] presets);

    /// <summary>
    /// Unlike SynchronizePresetsAsync, this sends no presets and only asks for those changed after
    /// the given DateTime.
    /// </summary>
    Task<Preset[]> GetPresetChangesSinceAsync(DateTime since);

    /// <summary>
    /// The three generic queries differ only in result shape: paged, single result, or the raw
    /// response string.
    /// </summary>
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(
        string queryString,
        CancellationToken cancellationToken);

    Task<ContentManagementResult<T>> GetContentAsync<T>(
        string queryString,
        CancellationToken cancellationToken);

    Task<string> GetRawContentAsync(
        string queryString,
        CancellationToken cancellationToken);

    Task DeleteAccountAsync();

    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(
        string expression,
        string includeField);
}
