/*
 * Declares the asynchronous cloud operations: reference data fetches, firmware, document and
 * preset downloads, statistics lookups, report submission and account actions. CloudApiBroker
 * implements it, and its nested ApiJsonContext lists source-generated JSON metadata for several of
 * the request and response types used here, such as firmware lists, preset arrays and
 * authentication messages.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal interface ICloudApiBroker
    {
        ValueTask<IList<CloudLanguage>> GetReferenceLanguagesAsync();
        ValueTask<IList<TranslationTerm>> GetReferenceTranslationTermsAsync();
        /// <summary>
        /// The terms timestamp comes back as a decimal, not a DateTime.
        /// </summary>
        ValueTask<decimal> GetReferenceTranslationTermsTimestampAsync();
        ValueTask<IList<Firmware>> GetFirmwareAsync();
        ValueTask<IList<ReferenceDevice>> GetReferenceDevicesAsync();
        ValueTask<DeviceSettingMetadataMediaCollection> GetReferenceDeviceSettingMetadataAsync();
        ValueTask<IList<Document>> GetDocumentsAsync();
        ValueTask<DocumentResponse> GetDocumentContentAsync(string documentUriSignature);
        /// <summary>
        /// Sends a whole list of requests in one call and returns a list of responses.
        /// </summary>
        ValueTask<IList<PeripheralStatisticResponse>> GetPeripheralStatisticsAsync(IList<PeripheralStatisticRequest> peripheralStatisticRequests);
        ValueTask<IList<Preset>> GetSharedPresetsAsync();
        ValueTask SubmitReportAsync(SubmitReportRequest request);
        /// <summary>
        /// Gives the login result as a string rather than a CloudAuthenticationResponse object.
        /// </summary>
        ValueTask<string> LoginAsync(CloudAuthenticationRequest request);
        ValueTask ChangePasswordAsync(ChangePasswordRequest request);
        ValueTask ChangeAccountSettingsAsync(ChangeAccountSettingsRequest request);
        ValueTask UpdateAgreementAcceptanceAsync(AgreementRequest request);
        ValueTask<UserInfoResponse> GetUserInfoAsync();
    }
}
