using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

/// <summary>
/// Contract for all calls to the cloud service. The V1 and v2 pairs (sign-in, translations,
/// compressed sync) are separate endpoints. The configuration's ApiV1 flag only changes how the
/// access token is sent, not which endpoint is called, so callers must pick the method that matches
/// the server. Time filters are formatted differently per method. The translation cut-off is sent
/// to hundredths of a second with no offset, so its Kind is not carried. The preset "since" value
/// uses the round-trip "o" format, which keeps the offset or UTC marker. The obsolete module
/// methods remain for existing callers, and content search replaces them.
/// </summary>
public interface ICloudApiBroker
{
    /// <summary>
    /// Sends a POST request to 'api/v1/SyncExz' to synchronize device data in a tab separated packet with gzip compression.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task SyncCompressedPacketV1Async(byte[] compressedSyncPacket);

    /// <summary>
    /// Sends a POST request to 'api/v2/Sync/Compressed' with the compressed sync packet.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task SyncCompressedPacketAsync(byte[] compressedSyncPacket);

    /// <summary>
    /// Sends a GET request to 'api/v1/I18N/GetTranslationTerms' returning translations for the given tags since cutOffDate.
    /// </summary>
    /// <returns>A list of translation terms.</returns>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    Task<List<TranslationTerm>> GetTranslationsV1Async(List<string> tags, DateTime cutOffDate);

    /// <summary>
    /// Sends a POST request to 'api/v1/Authentication' authenticating the email and password of a user
    /// towards Dalreren Cloud and returns a CloudAuthenticationResponse upon success.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    /// <exception cref="Xeption">Throws if the request is not successful.</exception>
    Task<CloudAuthenticationResponseV1> PostCloudSignInV1Async(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Sends a GET request to 'api/v2/I18N/Translations' returning translations for the given tags since cutOffDate.
    /// </summary>
    /// <returns>A list of translation terms.</returns>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime cutOffDate);

    /// <summary>
    /// Sends a POST request to 'api/v2/Support/SubmitReport' to submit a support report.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task SubmitReportAsync(SubmitReportRequest submitReportRequest);

    /// <summary>
    /// Synchronize an array of presets with Dalreren Cloud.
    /// POST request to 'api/v2/Presets/Sync.
    /// </summary>
    /// <returns>A Task with an array of PresetResponses containing Ids for each local preset.</returns>
    /// <param name="presets">An array of presets to synchronize with Dalreren Cloud.</param>
    /// <exception cref="Xeption">Throws if the user is not authenticated.</exception>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    Task<Preset[]> SynchronizePresetsAsync(Preset[] presets);

    /// <summary>
    /// Get a list of presets that have been added, updated or deleted since a given date.
    /// GET request to 'api/v2/Presets/Sync.
    /// </summary>
    /// <param name="since">Returns presets that have been added, updated or deleted since a given date.</param>
    /// <exception cref="Xeption">Throws if the user is not authenticated.</exception>
    /// <exception cref="Xeption">Throws if request is not successful.</exception>
    Task<Preset[]> GetPresetChangesSinceAsync(DateTime since);

    /// <summary>
    /// Gets module.
    /// </summary>
    /// <param name="id">The module ID.</param>
    /// <returns>Module.</returns>
    [Obsolete("Use GetContentAsync or GetPagedContentAsync instead.")]
    Task<Document> GetModuleAsync(string id);

    /// <summary>
    /// Gets modules.
    /// </summary>
    /// <param name="nameStartsWith">Filters on module name column. If null then all modules are returned.</param>
    /// <returns>Array of Module.</returns>
    [Obsolete("Use GetContentAsync or GetPagedContentAsync instead.")]
    Task<List<Document>> GetModulesAsync(string nameStartsWith);

    /// <summary>
    /// Searches media in Cloud API for the specified search expression. Will send a POST request to '/api/v2/media/search' with a <see cref="SearchBody"/> as body.
    /// </summary>
    /// <returns><see cref="DeviceSettingMetadataMediaCollection"/>.</returns>
    Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField);

    /// <summary>
    /// Gets firmware from Cloud API for id.
    /// </summary>
    /// <returns>Firmware object.</returns>
    Task<Firmware> GetFirmwareAsync(string id);

    /// <summary>
    /// Gets firmwares from Cloud API for filters.
    /// </summary>
    /// <returns>List of Firmware.</returns>
    /// <param name="regexPattern">The regex pattern for filtering based on filename.</param>
    /// <param name="type">The filters type</param>
    /// <param name="boardType">The filters board type</param>
    /// <param name="distributionType">The filters distribution type</param>
    Task<List<Firmware>> GetFirmwaresAsync(string regexPattern, Firmware.FirmwareType type, Firmware.FirmwareBoardType boardType, Firmware.FirmwareDistributionType distributionType);

    /// <summary>
    /// Logs in a user using the specified email and password.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task<CloudAuthenticationResponse> PostCloudSignInAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Performs a refresh token request using the specified <see cref="CloudAuthenticationRequest"/>.
    /// </summary>
    /// <param name="cloudAuthenticationRequest">An object containing the access and refresh token.</param>
    /// <returns>
    /// A Task representing the asynchronous operation.
    /// The task result contains a <see cref="CloudAuthenticationResponse"/>
    /// if the refresh token request is successfully completed.
    /// </returns>
    Task<CloudAuthenticationResponse> PostCloudRefreshTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to the server to change the user's email address and/or UI language.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest);

    /// <summary>
    /// Changes the password for a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest);

    /// <summary>
    /// Gets users information.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation</returns>
    Task<UserInfoResponse> GetUserInfoAsync();

    /// <summary>
    /// Pre-registers a user and sends verification email.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudRegistrationAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Confirms the email address of a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Sends a 'Forgot password' email to the specified email address.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Resets a user password.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Verifies the reset password token of a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudVerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to resend registration email.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task PostCloudResendRegistrationEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest);

    /// <summary>
    /// Sends a GET request to 'api/v2/content/documents/search'.
    /// Returns a ContentManagementResult containing a Items page of content that matches the search criteria.
    /// </summary>
    /// <returns>ContentManagementResult</returns>
    Task<ContentManagementResult<T>> GetContentAsync<T>( string queryString, CancellationToken cancellationToken);

    /// <summary>
    /// Sends a GET request to 'api/v2/content/documents/search'.
    /// Returns a PagedContentManagementResult containing a CurrentPage property.
    /// </summary>
    /// <returns>PagedContentManagementResult</returns>
    Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>( string queryString, CancellationToken cancellationToken);

    /// <summary>
    /// Hits the same content search path as GetContentAsync, but returns the response body as text
    /// without deserializing it. The query string is appended after '?' exactly as given, so it
    /// must already be URL-encoded and must not start with '?'. A non-2xx response still throws
    /// before any text is returned.
    /// </summary>
    Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken);

    /// <summary>
    /// Accepts agreements for a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task AcceptAgreementsAsync(AgreementRequest agreementRequest);

    /// <summary>
    /// Gets user's unaccepted agreements.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest);
}
