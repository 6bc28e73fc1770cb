using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;
using Dalreren.Sysanex.Common.Brokers.Auths;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal partial class CloudApiBroker : ICloudApiBroker
    {
        [JsonSerializable(typeof(UserInfoResponse))]
        [JsonSerializable(typeof(HttpValidationProblem))]
        [JsonSerializable(typeof(Models.Web.ChangeAccountSettingsRequest))]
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
        [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticRequest))]
        [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticResponse))]
        [JsonSerializable(typeof(Models.Presets.Preset[]))]
        [JsonSerializable(typeof(SubmitReportRequest))]
        [JsonSerializable(typeof(byte[]))]
        
        [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
        internal sealed partial class ApiJsonContext : JsonSerializerContext
        {
        }
    }
}
