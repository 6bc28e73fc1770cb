namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

using System.Collections.Generic;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;

internal partial class CloudApiBroker : ICloudApiBroker
{
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(UserInfoResponse))]
    [JsonSerializable(typeof(HttpValidationProblem))]
    [JsonSerializable(typeof(ChangeAccountSettingsRequest))]
    [JsonSerializable(typeof(ChangePasswordRequest))]

    [JsonSerializable(typeof(List<TranslationTerm>))]
    [JsonSerializable(typeof(AgreementRequest))]

    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationRequest))]
    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationResponse))]
    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationResponseV1))]
    [JsonSerializable(typeof(Firmware))]
    [JsonSerializable(typeof(List<Firmware>))]
    [JsonSerializable(typeof(DeviceSettingMetadataMediaCollection))]
    [JsonSerializable(typeof(Document))]
    [JsonSerializable(typeof(List<Document>))]

    [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticRequest))]
    [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticResponse))]
    [JsonSerializable(typeof(Models.Presets.Preset[]))]

    [JsonSerializable(typeof(SubmitReportRequest))]
    [JsonSerializable(typeof(byte[]))]
    internal sealed partial class ApiJsonContext : JsonSerializerContext { }
}
