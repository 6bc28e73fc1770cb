/*
 * Declares the internal contract for calls to the cloud service. It covers account management and
 * agreements, a family of authentication steps that share CloudAuthenticationRequest as their
 * input, content queries, firmware and module lookups, statistics, preset synchronisation, report
 * submission, compressed sync packets and translations. The V1 sign-in, sync and translation
 * methods sit beside their current counterparts with the same inputs. Only the sign-in variants
 * and token refresh return a response object; the other authentication steps return a bare Task.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

# pragma warning disable CS0612
/// <summary>
/// No access modifier on a top-level interface makes it internal, so only this assembly can
/// reference it.
/// </summary>
interface ICloudApiBroker
{
    /// <summary>
    /// The explicit public modifiers match the default for interface members, while the lines
    /// further down that omit them are public as well.
    /// </summary>
    public Task<UserInfoResponse?> GetUserInfoAsync();
    public Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);
    public Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);
    public Task<List<TranslationTerm>?> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest);
    public Task AcceptAgreementsAsync(AgreementRequest agreementRequest);
    public Task DeleteAccountAsync();
    public Task PostCloudRegistrationAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task PostCloudResendRegistrationEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task PostCloudConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task PostCloudForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task PostCloudResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task PostCloudVerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task<CloudAuthenticationResponse?> PostCloudSignInAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    public Task<CloudAuthenticationResponse?> PostCloudRefreshTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    /// <summary>
    /// Only these three content methods take a CancellationToken; the paged and single forms
    /// deserialize to T, while the raw form returns the body as a string.
    /// </summary>
    public Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken);
    public Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken);
    public Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken);
    public Task<Firmware?> GetFirmwareAsync(string id);
    /// <summary>
    /// The firmware list is filtered by a name prefix and by three enums nested in Firmware.
    /// </summary>
    public Task<List<Firmware>?> GetFirmwaresAsync(string prefix, Firmware.FirmwareType type,
        Firmware.FirmwareBoardType boardType, Firmware.FirmwareDistributionType distributionType);

    public Task<FirmwareRelease?> GetFirmwareReleaseAsync(string id);
    public Task<FirmwareRelease?> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType);
    public Task<DeviceSettingMetadataMediaCollection?> SearchMediaAsync(string expression, string includeField);
    public Task<Document?> GetModuleAsync(string id);
    public Task<List<Document>?> GetModulesAsync(string nameStartsWith);
    public Task<PeripheralStatisticResponse?> PostPeripheralStatisticRequest(PeripheralStatisticRequest peripheralStatisticRequest);
    /// <summary>
    /// Takes and returns whole preset arrays, so the caller receives the full synchronised set
    /// rather than a single item.
    /// </summary>
    Task<Preset[]> SynchronizePresetsAsync(Preset[] presets);
    /// <summary>
    /// Fetches only changes after the given DateTime, so callers must keep the time of their last
    /// sync.
    /// </summary>
    Task<Preset[]> GetPresetChangesSinceAsync(DateTime since);
    Task SubmitReportAsync(MultipartFormDataContent multipartFormDataContent);
    /// <summary>
    /// Accepts an already compressed byte array, so the caller does the compression before this
    /// call.
    /// </summary>
    Task SyncCompressedPacketAsync(byte[] compressedSyncPacket);
    Task<List<TranslationTerm>?> GetTranslationsAsync(List<string> tags, DateTime since);
    /// <summary>
    /// Returns CloudAuthenticationResponseV1 instead of the type returned by PostCloudSignInAsync,
    /// so callers of the two sign-ins must handle different response types.
    /// </summary>
    Task<CloudAuthenticationResponseV1?> PostCloudSignInV1Async(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task SyncCompressedPacketV1Async(byte[] compressedSyncPacket);
    Task<List<TranslationTerm>?> GetTranslationsV1Async(List<string> tags, DateTime since);
}
# pragma warning restore CS0612
