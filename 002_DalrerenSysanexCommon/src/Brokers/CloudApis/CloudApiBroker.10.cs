using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Microsoft.Extensions.Caching.Memory;
using Dalreren.Sysanex.Common.Models.Presets;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker : ICloudApiBroker
{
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
    [JsonSerializable(typeof(Preset[]))]
    [JsonSerializable(typeof(SubmitReportRequest))]
    [JsonSerializable(typeof(byte[]))]
    internal sealed partial class ApiJsonContext : JsonSerializerContext;
}
