/*
 * Deserialization shape for a config document list whose JSON array sits under the "value"
 * property.
 */
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments
{
    public class ConfigDocumentCollection
    {
        [JsonPropertyName("value")]
        public ConfigDocument[] ConfigDocuments { get; set; }
    }
}
