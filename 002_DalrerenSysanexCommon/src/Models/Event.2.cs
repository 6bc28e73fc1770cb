/*
 * Carries one event record through System.Text.Json, keeping its metadata as raw JSON and a local
 * push flag out of the serialized form.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public class Event
{
	[JsonPropertyName(nameof(at))]
	public string? at { get; set; }

	[JsonPropertyName(nameof(BaseFlags))]
    public int? BaseFlags { get; set; }

	[JsonPropertyName(nameof(Class))]
	public string? Class { get; set; }

	[JsonPropertyName("Data")]
	public object? Data { get; set; }

	/// <summary>
	/// Ignored by JSON, so a deserialized event always starts with this flag false.
	/// </summary>
	[JsonIgnore] 
	public bool HasBeenPushed { get; set; } = false; 
	
	[JsonPropertyName(nameof(Id))]
	public string? Id { get; set; }

	/// <summary>
	/// A JsonElement keeps "_props" of any JSON shape unparsed; if the key is absent it stays
	/// default, with ValueKind Undefined.
	/// </summary>
	[JsonPropertyName("_props")]
    [JsonInclude]
	public JsonElement MetadataJson { get; set; } 

	[JsonPropertyName(nameof(Name))]
	public string? Name { get; set; }

	[JsonPropertyName(nameof(Created))]
	public string? Created { get; set; }

	[JsonPropertyName(nameof(Modified))]
	public string? Modified { get; set; }
}
