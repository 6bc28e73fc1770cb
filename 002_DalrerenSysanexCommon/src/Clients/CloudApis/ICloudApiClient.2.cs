/*
 * Public cloud operations for account, agreements, reports, content, firmware, modules, presets
 * and media. Compared with ICloudApiBroker, agreements take plain string lists, firmware filters
 * come in one FirmwareRequest object, and UpdateTranslationsAsync and SyncDataAsync take no
 * arguments. Authentication and the V1 variants are not part of this surface.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Clients.CloudApis;

public interface ICloudApiClient
{
    Task<UserInfoResponse> GetUserInfoAsync();
    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);
    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);
    /// <summary>
    /// Agreements are named by a list of strings, and the unaccepted ones come back as
    /// TranslationTerm entries.
    /// </summary>
    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(List<string> agreements);
    Task AcceptAgreementsAsync(List<string> agreements);
    Task SubmitReportAsync(SubmitReportRequest submitReportRequest);
    Task UpdateTranslationsAsync();
    Task SyncDataAsync();
    Task<Document> GetModuleAsync(string id);
    Task<List<Document>> GetModulesAsync(string nameStartsWith);
    Task<Firmware> GetFirmwareAsync(string id);
    Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest);
    Task<Presets.Preset[]> SynchronizePresetsAsync(Presets.Preset[] presets);
    Task<Presets.Preset[]> GetPresetChangesSinceAsync(DateTime since);
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken);
    Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken);
    Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken);
    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField);    
}
