using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

/// <summary>
/// Broker for interactions with Cloud API.
/// </summary>
internal partial class CloudApiBroker : ICloudApiBroker
{
    /// <summary>
    /// JsonSerializerContext for source generation to avoid reflection at runtime. All serializable types should be defined here.
    /// </summary>
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(UserInfoResponse))]
    [JsonSerializable(typeof(HttpValidationProblem))]
    [JsonSerializable(typeof(ChangeAccountSettingsRequest))]
    [JsonSerializable(typeof(ChangePasswordRequest))]
    [JsonSerializable(typeof(List<TranslationTerm>))]
    [JsonSerializable(typeof(AgreementRequest))]
    [JsonSerializable(typeof(CloudAuthenticationRequest))]
    [JsonSerializable(typeof(CloudAuthenticationResponse))]
    [JsonSerializable(typeof(CloudAuthenticationResponseV1))]
    [JsonSerializable(typeof(Firmware))]
    [JsonSerializable(typeof(List<Firmware>))]
    [JsonSerializable(typeof(DeviceSettingMetadataMediaCollection))]
    [JsonSerializable(typeof(Document))]
    [JsonSerializable(typeof(List<Document>))]
    [JsonSerializable(typeof(PeripheralStatisticRequest))]
    [JsonSerializable(typeof(PeripheralStatisticResponse))]
    [JsonSerializable(typeof(Models.Presets.Preset[]))]
    [JsonSerializable(typeof(SubmitReportRequest))]
    [JsonSerializable(typeof(byte[]))]
    internal sealed partial class ApiJsonContext : JsonSerializerContext
    {
    }
}
