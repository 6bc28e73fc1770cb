/*
 * Holds settable app, platform, API and translation settings plus an optional JSON type resolver;
 * each property stays null, false or DateTime.MinValue until set.
 */
using System.Text.Json.Serialization.Metadata;

namespace Dalreren.Sysanex.Common.Models.Configurations;

public class CommonConfiguration
{
    public string? App { get; set; }
    public string? AppVersion { get; set; }
    public string? Platform { get; set; }
    public string? OSVersion { get; set; }
    public string? ApiBaseUrl { get; set; }
    public bool ApiV1 { get; set; }
    public bool IsServer { get; set; }
    public DateTime TranslationCutOffDate { get; set; }
    public string? TranslationTag { get; set; }
    public bool DisableCertificatePinning { get; set; }
    public IJsonTypeInfoResolver? JsonTypeInfoResolver { get; set; }
}
