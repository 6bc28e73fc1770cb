/*
 * Holds the settings for calls to the cloud API and the source-generated JSON metadata, and
 * requests identity tokens. IdentityTokenAsync posts the authentication request through a client
 * from CreateHttpClient and reads the JSON body into a CloudAuthenticationResponse stamped with
 * the HTTP status. A success is returned as is. A failure is logged with the request URI and
 * headers and passed to AnalyticsHandler before being returned. Every call, even one that throws,
 * adds a timing metric to RuntimeCloudApiMetrics.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Serialization;
using Dalreren.Sysanex.Common.Services.Processings.Storages;
using Dalreren.Sysanex.Common.Services.Security;
using Document = Dalreren.Sysanex.Common.Models.Document;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker : ICloudApiBroker
{
    /// <summary>
    /// Set once by the constructor and readonly afterwards.
    /// </summary>
    private readonly string _cloudApiBaseUrl;

    private readonly string _languageCode;

    [System.Text.Json.Serialization.JsonSourceGenerationOptions(UseStringEnumConverter = true)]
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

    public CloudApiBroker(string cloudApiBaseUrl, string languageCode)
    {
        _cloudApiBaseUrl = cloudApiBaseUrl;
        _languageCode = languageCode;
    }

    /// <inheritdoc/>
    public async ValueTask<CloudAuthenticationResponse> IdentityTokenAsync(
        CloudAuthenticationRequest cloudAuthenticationRequest)
    {
        // Started before the try block so the finally block can time the whole call, including a
        // call that throws.
        var sw = Stopwatch.StartNew();
        try
        {
            var client = CreateHttpClient();
            var responseMessage = await client.PostIdentityTokenAsync(cloudAuthenticationRequest);
            var content =
                await responseMessage.Content.ReadFromJsonAsync(ApiJsonContext.Default.CloudAuthenticationResponse);
            // Copies the HTTP status into the body so callers can tell success from failure using
            // only the returned object.
            content.StatusCode = (int)responseMessage.StatusCode;

            // Success returns straight away, and the finally block still records the metric.
            if (responseMessage.IsSuccessStatusCode)
            {
                return content;
            }

            // The request headers are turned into a key-to-values dictionary before serialization,
            // so the log keeps each header name with all of its values.
            await DataStorage.CreateLogAsync(LogService.Instance.BuildHttpLog(HttpEndpoint.PostIdentityToken,
                cloudAuthenticationRequest.CustomerId, cloudAuthenticationRequest.Upi, content.StatusCode, null,
                responseMessage.RequestMessage?.RequestUri?.ToString(),
                JsonSerializer.Serialize(responseMessage.RequestMessage?.Headers.ToDictionary(k => k.Key, v => v.Value),
                    SerializerOptions.Options)));
            AnalyticsHandler.StartCapture(HttpEndpoint.PostIdentityToken, cloudAuthenticationRequest.CustomerId,
                cloudAuthenticationRequest.Upi, responseMessage, content.RequestId);

            // A failed response is still returned, not thrown, so callers must check StatusCode.
            return content;
        }
        finally
        {
            // Runs on success, on failure and on exceptions, so each attempt adds one metric with
            // the elapsed milliseconds and a UTC timestamp.
            sw.Stop();
            RuntimeCloudApiMetrics.Add(new CloudApiCallMetric(HttpEndpoint.PostIdentityToken.Method,
                HttpEndpoint.PostIdentityToken.Path,
                sw.Elapsed.TotalMilliseconds, DateTime.UtcNow));
        }
    }
}
