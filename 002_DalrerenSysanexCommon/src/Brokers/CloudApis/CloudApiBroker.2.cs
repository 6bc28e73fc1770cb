using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Cats;
using Microsoft.Extensions.Caching.Memory;
using Dalreren.Sysanex.Common.Brokers.Caches;
using Dalreren.Sysanex.Common.Brokers.DateTimeOffsets;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using static System.Net.HttpStatusCode;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker(
    HttpClient httpClient,
    MemoryCache memoryCache,
    CacheEntryOptions cacheEntryOptions,
    IDateTimeOffsetBroker dateTimeOffsetBroker,
    CancellationToken cancellationToken) : ICloudApiBroker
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
    [JsonSerializable(typeof(PeripheralStatistics.PeripheralStatisticRequest))]
    [JsonSerializable(typeof(PeripheralStatistics.PeripheralStatisticResponse))]
    [JsonSerializable(typeof(Preset[]))]
    [JsonSerializable(typeof(SubmitReportRequest))]
    [JsonSerializable(typeof(byte[]))]
    internal sealed partial class ApiJsonContext : JsonSerializerContext;
}
