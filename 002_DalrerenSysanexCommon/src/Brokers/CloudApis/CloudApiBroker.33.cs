using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using static System.Text.Json.Serialization.JsonSourceGenerationMode;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

/// <summary>
/// Every type the broker sends or reads as JSON must be listed on ApiJsonContext; the context is
/// generated at compile time, so a payload type left out has no serialization metadata. Enums in
/// these payloads go over the wire as their names rather than numbers, so renaming an enum member
/// changes the JSON the service receives and breaks reading values it returns.
/// </summary>
internal partial class CloudApiBroker(IHttpClientFactory httpClientFactory) : ICloudApiBroker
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
	[JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticRequest))]
	[JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticResponse))]
	[JsonSerializable(typeof(Preset[]))]
	[JsonSerializable(typeof(SubmitReportRequest))]
	[JsonSerializable(typeof(byte[]))]
	internal sealed partial class ApiJsonContext : JsonSerializerContext;
}
