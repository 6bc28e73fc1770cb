/*
 * Binds JSON documents listed under a "value" key, and the array stays empty when that key is
 * absent.
 */
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments;

public class ConfigDocumentCollection
{
    [JsonPropertyName("value")]
    public ConfigDocument[] ConfigDocuments { get; set; } = [];
}
