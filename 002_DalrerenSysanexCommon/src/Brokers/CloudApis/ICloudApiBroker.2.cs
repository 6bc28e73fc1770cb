/*
 * Lists the internal cloud calls that work on request and response models: account settings and
 * password changes, agreements, registration, email confirmation, password reset, sign-in and
 * token refresh, paged and raw content queries, firmware and module lookup, statistics, presets,
 * report submission, packet sync and translations. Every member is asynchronous through Task, and
 * only a few take a CancellationToken. The public ICloudApiClient has a narrower surface with
 * simpler parameters, such as plain string lists and a single firmware request object.
 */
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal interface ICloudApiBroker
{
    Task<UserInfoResponse> GetUserInfoAsync();
    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);
    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);
    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest);
    Task AcceptAgreementsAsync(AgreementRequest agreementRequest);
    Task PostCloudRegistrationAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task PostCloudResendRegistrationEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task PostCloudConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task PostCloudForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task PostCloudResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task PostCloudVerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    /// <summary>
    /// Sign-in and token refresh both take the same CloudAuthenticationRequest and both return a
    /// CloudAuthenticationResponse, so the caller decides which fields to fill for each.
    /// </summary>
    Task<CloudAuthenticationResponse> PostCloudSignInAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task<CloudAuthenticationResponse> PostCloudRefreshTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);
    /// <summary>
    /// The paged and single content calls deserialize into the caller's type T. GetRawContentAsync
    /// hands back the body as an unparsed string for the same kind of query string.
    /// </summary>
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken);
    Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken);
    Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken);
    Task<Firmware> GetFirmwareAsync(string id);
    /// <summary>
    /// The firmware search takes its filters as four separate arguments, a name prefix plus three
    /// nested Firmware enums.
    /// </summary>
    Task<List<Firmware>> GetFirmwaresAsync(string prefix,
        Firmware.FirmwareType type,
        Firmware.FirmwareBoardType boardType,
        Firmware.FirmwareDistributionType distributionType);
    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField);
    Task<Document> GetModuleAsync(string id);
    Task<List<Document>> GetModulesAsync(string nameStartsWith);
    Task<PeripheralStatistics.PeripheralStatisticResponse> PostPeripheralStatisticRequest(PeripheralStatistics.PeripheralStatisticRequest peripheralStatisticRequest);
    /// <summary>
    /// Presets travel as arrays. Synchronization sends a batch and gets a batch back, while the
    /// changes query takes only a DateTime starting point.
    /// </summary>
    Task<Presets.Preset[]> SynchronizePresetsAsync(Presets.Preset[] presets);
    Task<Presets.Preset[]> GetPresetChangesSinceAsync(DateTime since);
    Task SubmitReportAsync(SubmitReportRequest submitReportRequest);
    /// <summary>
    /// The sync packet is passed as raw bytes, and building it is left to the caller.
    /// </summary>
    Task SyncCompressedPacketAsync(byte[] compressedSyncPacket);
    Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime since);
    /// <summary>
    /// The V1 sign-in, sync and translation calls sit alongside their unversioned forms with the
    /// same parameters. Only sign-in differs in return type, giving a
    /// CloudAuthenticationResponseV1.
    /// </summary>
    Task<CloudAuthenticationResponseV1> PostCloudSignInV1Async(CloudAuthenticationRequest cloudAuthenticationRequest);
    Task SyncCompressedPacketV1Async(byte[] compressedSyncPacket);
    Task<List<TranslationTerm>> GetTranslationsV1Async(List<string> tags, DateTime since);
}
