using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using CodingSeb.ExpressionEvaluator;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Clients;
using Dalreren.Sysanex.Common.Exceptions;
using Dalreren.Sysanex.Common.Interfaces;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using System.Collections.Frozen;
using Microsoft.Extensions.Http.Resilience;
using Microsoft.Extensions.Logging.Debug;
using Microsoft.Extensions.Logging.Abstractions;
using Dalreren.Sysanex.Common.Helpers;
using Polly;
using Xeption;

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
	[JsonSerializable(typeof(Models.Presets.Preset[]))]
	[JsonSerializable(typeof(SubmitReportRequest))]
	[JsonSerializable(typeof(byte[]))]
	internal sealed partial class ApiJsonContext : JsonSerializerContext
	{}
}
