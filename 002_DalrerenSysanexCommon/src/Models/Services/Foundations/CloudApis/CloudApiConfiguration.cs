/*
 * Carries what a cloud API client is configured with: app name and version, platform and OS
 * version, base URL, an API v1 switch, an optional access token and callback URL, and a
 * translation cut-off date and tag.
 */
using System.Text.Json.Serialization.Metadata;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

public class CloudApiConfiguration
{
    public string App { get; set; }
    public string AppVersion { get; set; }
    public string Platform { get; set; }
    public string OSVersion { get; set; }
    public string ApiBaseUrl { get; set; }
    public bool ApiV1 { get; set; }
    public string? AccessToken { get; set; }
    public string? CallbackUrl { get; set; }
    public DateTime TranslationCutOffDate { get; set; }
    public string TranslationTag { get; set; }
    /// <summary>
    /// Supplies System.Text.Json type metadata to serialization instead of runtime reflection.
    /// </summary>
    public IJsonTypeInfoResolver JsonTypeInfoResolver { get; set; }
}
