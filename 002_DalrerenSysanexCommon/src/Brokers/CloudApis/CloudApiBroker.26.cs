using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Dalreren.Sysanex.Common.Models.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;
using CloudAuthenticationRequest = Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.CloudAuthenticationRequest;
using CloudAuthenticationResponse = Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.CloudAuthenticationResponse;
using CloudAuthenticationResponseV1 = Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.CloudAuthenticationResponseV1;


namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal partial class CloudApiBroker : ICloudApiBroker
    {
        [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
        [JsonSerializable(typeof(List<TranslationTerm>))]
        [JsonSerializable(typeof(CloudAuthenticationRequest))]
        [JsonSerializable(typeof(CloudAuthenticationResponse))]
        [JsonSerializable(typeof(CloudAuthenticationResponseV1))]
        [JsonSerializable(typeof(HttpValidationProblem))]
        [JsonSerializable(typeof(Firmware))]
        [JsonSerializable(typeof(List<Firmware>))]
        [JsonSerializable(typeof(DeviceSettingMetadataMediaCollection))]
        [JsonSerializable(typeof(Document))]
        [JsonSerializable(typeof(List<Document>))]
        [JsonSerializable(typeof(PeripheralStatisticRequest))]
        [JsonSerializable(typeof(PeripheralStatisticResponse))]
        [JsonSerializable(typeof(Preset[]))]
        [JsonSerializable(typeof(SubmitReportRequest))]
        [JsonSerializable(typeof(ChangePasswordRequest))]
        [JsonSerializable(typeof(ChangeAccountSettingsRequest))]
        [JsonSerializable(typeof(AgreementRequest))]
        [JsonSerializable(typeof(UserInfoResponse))]
        [JsonSerializable(typeof(byte[]))]
        internal sealed partial class ApiJsonContext : JsonSerializerContext
        {
        }
    }
}
