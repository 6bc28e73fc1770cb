/*
 * Carries one document record between JSON and code; most properties map to JSON keys equal to
 * their own names, while "at" and "_props" differ, and Content has no attribute, so it keeps its
 * default name.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class Document
{
	/// <summary>
	/// The JSON key is lowercase "at", unlike the other keys, which match their property names
	/// exactly.
	/// </summary>
	[JsonPropertyName("at")]
	public string?		At { get; set; }
				
	[JsonPropertyName(nameof(Author))]
	public User? Author { get; set; }
				
	[JsonPropertyName(nameof(AuthorId))]
	public string?    AuthorId { get; set; }
				
	[JsonPropertyName(nameof(BaseFlags))]
	public int?       BaseFlags { get; set; }
				
	[JsonPropertyName(nameof(Class))]
	public string?		Class { get; set; }
				
	[JsonPropertyName(nameof(Client))]
	public Client? Client { get; set; }
				
	[JsonPropertyName(nameof(ClientId))]
	public string?         ClientId { get; set; }

	[JsonPropertyName(nameof(Comment))]
	public string?		Comment { get; set; }
				
	/// <summary>
	/// With no attribute this uses the default name "Content"; System.Text.Json writes a byte array
	/// as a base64 string.
	/// </summary>
	public byte[]? Content { get; set; }

	[JsonPropertyName(nameof(Created))]
	public string?		Created { get; set; }
				
	/// <summary>
	/// Holds the raw "_props" value as a string, so that key must arrive as a JSON string, not an
	/// object.
	/// </summary>
	[JsonPropertyName("_props")]
	public string? MetadataJson { get; set; } 
				
	[JsonPropertyName(nameof(HasBeenPushed))]
	public bool          HasBeenPushed { get; set; } = false;

	[JsonPropertyName(nameof(Id))]
	public string?		Id { get; set; }
				
	[JsonPropertyName(nameof(Modified))]
	public string?		Modified { get; set; }
				
	[JsonPropertyName(nameof(MimeType))]
	public string?		MimeType { get; set; }
				
	[JsonPropertyName(nameof(Name))]
	public string?		Name { get; set; }
				
	[JsonPropertyName(nameof(Peripheral))]
	public Peripheral? Peripheral { get; set; }
				
	[JsonPropertyName(nameof(PeripheralId))]
	public string?         PeripheralId { get; set; }
				
	[JsonPropertyName(nameof(Size))]
	public long?          Size { get; set; }
				
	[JsonPropertyName(nameof(SyncedAt))]
	public string?         SyncedAt { get; set; }
				
	[JsonPropertyName(nameof(Version))]
	public long?          Version { get; set; }
}
