/*
 * Carries account changes under short JSON names (country, customerNumber, first, last and
 * settings), each different from its C# property name.
 */
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.Web;

public class ChangeAccountSettingsRequest
{
    [JsonPropertyName("country")]
    public string CountryId { get; set; }
    [JsonPropertyName("customerNumber")]
    public string CustomerId { get; set; }
    [JsonPropertyName("first")]
    public string FirstName { get; set; }
    [JsonPropertyName("last")]
    public string LastName { get; set; }
    [JsonPropertyName("settings")]
    public SettingTypes SettingTypes { get; set; }
}
