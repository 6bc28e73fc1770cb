using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Http;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

using Models = Dalreren.Sysanex.Common.Models;

/// <summary>
/// Implements the <see cref="ICloudApiBroker"/>.
/// </summary>
/// <param name="httpClient">The HTTP client.</param>
internal partial class CloudApiBroker(HttpClient httpClient) :
    ICloudApiBroker
{
    /// <summary>
    /// Defines the JSON serializer context for API operations.
    /// </summary>
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(Models.Web.UserInfoResponse))]
    [JsonSerializable(typeof(HttpValidationProblem))]
    [JsonSerializable(typeof(Models.Web.ChangeAccountSettingsRequest))]
    [JsonSerializable(typeof(Models.Web.ChangePasswordRequest))]
    [JsonSerializable(typeof(List<Models.TranslationTerm>))]
    [JsonSerializable(typeof(Models.Web.AgreementRequest))]
    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationRequest))]
    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationResponse))]
    [JsonSerializable(typeof(Models.Services.Foundations.Authentications.CloudAuthenticationResponseV1))]
    [JsonSerializable(typeof(Models.Firmware))]
    [JsonSerializable(typeof(List<Models.Firmware>))]
    [JsonSerializable(typeof(Models.DeviceSettingMetadataMediaCollection))]
    [JsonSerializable(typeof(Models.Document))]
    [JsonSerializable(typeof(List<Models.Document>))]
    [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticRequest))]
    [JsonSerializable(typeof(Models.PeripheralStatistics.PeripheralStatisticResponse))]
    [JsonSerializable(typeof(Models.Presets.Preset[]))]
    [JsonSerializable(typeof(Models.Web.SubmitReportRequest))]
    [JsonSerializable(typeof(byte[]))]
    internal sealed partial class ApiJsonContext :
        JsonSerializerContext;
}
