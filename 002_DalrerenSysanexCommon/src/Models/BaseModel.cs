using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// Base for stored records. Free-form metadata is kept as one JSON string, stored in the "Metadata"
/// column and serialized under "_props".
/// </summary>
public class BaseModel
{
  public string Id { get; set; }
  public DateTime Created { get; set; }
  public DateTime SyncedAt { get; set; }

  [JsonPropertyName("_props")]
  [Column("Metadata")]
  public string MetadataJson { get; set; } = "{}";

  public BaseModel() { }

  /// <summary>
  /// Copies Id, Created, MetadataJson and BaseFlags. SyncedAt keeps its default, and the cached
  /// metadata dictionary is not shared, so the copy parses MetadataJson again on first use.
  /// </summary>
  public BaseModel(BaseModel baseModel)
  {
    Created = baseModel.Created;
    MetadataJson = baseModel.MetadataJson;
    Id = baseModel.Id;
    BaseFlags = baseModel.BaseFlags;
  }

  /// <summary>
  /// Not a column: it only reads and writes Created, so JSON carrying "at" fills Created.
  /// </summary>
  [NotMapped]
  [Obsolete("This property is obsolete, use Created instead. Only here for backwards compatability.")]
  [JsonPropertyName("at")]
  public DateTime At
  {
    get => Created;
    set => Created = value;
  }

  /// <summary>
  /// Some model-specific flags
  /// </summary>
  public long BaseFlags { get; set; }

  /// <summary>
  /// Indicates if the model has been pushed to the server
  /// </summary>
  public bool HasBeenPushed => (BaseFlags & HasBeenPushedFlag) == HasBeenPushedFlag;

  /// <summary>
  /// Shared by ToJson, FromJson and AddMetadata. Default values such as 0 flags, null strings and
  /// unset dates are left out of the output, and navigation cycles are skipped instead of throwing.
  /// </summary>
  private static JsonSerializerOptions JsonSerializerOptions { get; } = new()
  {
    PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    ReferenceHandler = ReferenceHandler.IgnoreCycles,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
    WriteIndented = true
  };

  /// <summary>
  /// 1u &lt;&lt; 31 is 2147483648. Being uint, it stays positive when compared against the long
  /// BaseFlags, so it tests bit 31 only.
  /// </summary>
  public const uint HasBeenPushedFlag = 1u << 31;
  public const uint HasBeenPulledFlag = 1;

  /// <summary>
  /// Null until first access. After that, assigning MetadataJson directly does not refresh it.
  /// </summary>
  private Dictionary<string, object> Metadata;
  public Dictionary<string, object> GetAllMetadata()
  {
    // lazy deserialize the metadata
    if (Metadata == null)
    {
      // Values parsed into object come back as JsonElement, and GetAllMetadata returns them raw.
      // Only GetMetadata converts them.
      Metadata = JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson);
    }

    return Metadata;
  }

  /// <summary>
  /// Adds a metadata key-value pair to the Metadata dictionary.
  /// </summary>
  /// <typeparam name="T">The type of the value to be added.</typeparam>
  /// <param name="key">The key of the metadata.</param>
  /// <param name="value">The value of the metadata.</param>
  public void AddMetadata<T>(string key, T value)
  {
    // lazy deserialize the metadata
    if (Metadata == null)
    {
      Metadata = JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson);
    }

    // Stored as its own CLR type until the record is reloaded. For example, an int 5 added here
    // comes back as a long 5 after a reload.
    Metadata[key] = value;
    // The whole dictionary is rewritten on every add so MetadataJson stays in step. The camelCase
    // policy does not touch dictionary keys, so keys keep their case.
    MetadataJson = JsonSerializer.Serialize(Metadata, JsonSerializerOptions);
  }

  /// <summary>
  /// Retrieves the value of a metadata dictionary for the specified key.
  /// </summary>
  /// <typeparam name="T">The type of the value to retrieve.</typeparam>
  /// <param name="key">The key of the metadata value to retrieve.</param>
  /// <param name="defaultValue">The default value to return if the key is not found.</param>
  /// <returns>The value of the metadata dictionary for the specified key, or the default value if the key is not found.</returns>
  public T GetMetadata<T>(string key, T defaultValue)
  {
    // lazy deserialize the metadata
    if (Metadata == null)
    {
      Metadata = JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson);
    }

    if (!Metadata.TryGetValue(key, out var metadataValue))
    {
      return defaultValue;
    }

    // Only parsed values are converted. Values added on this instance are returned exactly as
    // stored.
    if (metadataValue is JsonElement element)
    {
      switch (element.ValueKind)
      {
        case JsonValueKind.Array:
          var array = element.EnumerateArray().ToList();
          // An empty array has no element kind to go by, so the default is returned.
          if (array.Count == 0) return defaultValue;

          var first = array[0];
          // The element type is taken from the first item, so arrays must hold one kind. For ["a",
          // 1], GetString on the number throws.
          switch (first.ValueKind)
          {
            case JsonValueKind.String:
              metadataValue = array.Select(i => i.GetString()).ToArray();
              break;
            case JsonValueKind.Number:
              // Integers only gives long[]. One fraction, as in [1, 2.5], turns the whole array
              // into double[].
              if (array.All(i => i.TryGetInt64(out _)))
              {
                metadataValue = array.Select(i => i.GetInt64()).ToArray();
              }
              else
              {
                metadataValue = array.Select(i => i.GetDouble()).ToArray();
              }
              break;
            case JsonValueKind.True:
            case JsonValueKind.False:
              metadataValue = array.Select(i => i.GetBoolean()).ToArray();
              break;
            default:
              // Objects, nested arrays and nulls become object[] of their JSON text.
              metadataValue = array.Select(i => (object)i.ToString()).ToArray();
              break;
          }
          break;
        case JsonValueKind.String:
          metadataValue = element.GetString();
          break;
        case JsonValueKind.Number:
          // Whole numbers come back as long and others as double. For example, 5 gives long and
          // 5.5 gives double, so read with long or double, not int.
          if (element.TryGetInt64(out var result))
          {
            metadataValue = element.GetInt64();
          }
          else
          {
            metadataValue = element.GetDouble();
          }

          break;
        case JsonValueKind.True:
        case JsonValueKind.False:
          metadataValue = element.GetBoolean();
          break;
      }
    }

    // This is an unbox or reference cast, so T must match exactly: string, long, double, bool,
    // their arrays, object[], or JsonElement for JSON objects.
    return (T)metadataValue;
  }

  /// <summary>
  /// Converts the current instance to its JSON representation.
  /// </summary>
  /// <returns>The JSON representation of the current instance.</returns>
  public string ToJson()
  {
    // GetType makes derived properties serialize too, not just BaseModel's.
    return JsonSerializer.Serialize(this, this.GetType(), JsonSerializerOptions);
  }

  public void ToJson(FileStream fileStream)
  {
    // A null stream writes nothing and raises no error.
    if (fileStream == null) return;
    JsonSerializer.Serialize(fileStream, this, this.GetType(), JsonSerializerOptions);
  }

  public static T FromJson<T>(string json)
  {
    return JsonSerializer.Deserialize<T>(json, JsonSerializerOptions);
  }

}
