using System;
using System.Text.Json.Serialization.Metadata;
namespace Dalreren.Sysanex.Common.Models.Configurations;

/// <summary>
/// Application settings. This class is the only input to UseCommonServices, ConfigureCloudApi and
/// ConfigureCertificatePinning.
/// </summary>
public class CommonConfiguration
{
    // Settings
    public string App { get; set; }
    public string AppVersion { get; set; }
    public string Platform { get; set; }
    public string OSVersion { get; set; }
    /// <summary>
    /// A null or empty value means no cloud API services are registered at all.
    /// </summary>
    public string ApiBaseUrl { get; set; }
    /// <summary>
    /// Selects the V1 authentication and cloud API service implementations together.
    /// </summary>
    public bool ApiV1 { get; set; }
    /// <summary>
    /// When true, UseCommonServices skips every client-side registration.
    /// </summary>
    public bool IsServer { get; set; }

    /// <summary>
    /// Cut-off date for translations.  Translations before this date will not be pushed to the cloud server
    /// </summary>
    public DateTime TranslationCutOffDate { get; set; }

    /// <summary>
    /// Tag for translations.  Only push translations with this tag to the cloud server
    /// </summary>
    public string TranslationTag { get; set; }

    // HTTP Client Configuration
    /// <summary>
    /// True when you want to disable certificate pinning.  Should only be used for testing
    /// </summary>
    public bool DisableCertificatePinning { get; set; } = false;
    /// <summary>
    /// Reaches the cloud API only through CloudApiConfiguration, and only when ApiBaseUrl is set.
    /// </summary>
    public IJsonTypeInfoResolver JsonTypeInfoResolver { get; set; }
}
