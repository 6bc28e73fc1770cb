/*
 * A shared base for stored models: an Id, a creation time, a 64-bit flags field and a free-form
 * metadata bag kept as one JSON text column. AddMetadata and GetMetadata parse MetadataJson into a
 * cached dictionary on first use. Each add rewrites MetadataJson from that cache, so the two match
 * only while changes go through AddMetadata. ToJson and FromJson share one option set: camel-case
 * names, default values left out, indented output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public class BaseModel
{
    /// <summary>
    /// Bit 31 of the flags (2^31); HasBeenPushed tests it against BaseFlags.
    /// </summary>
    public const uint HasBeenPushedFlag = 2147483648;
    public const uint HasBeenPulledFlag = 1;
    /// <summary>
    /// WhenWritingDefault drops nulls, zeros, false and default DateTime values from output, and
    /// IgnoreCycles writes null where a reference would loop back.
    /// </summary>
    private static readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReferenceHandler = ReferenceHandler.IgnoreCycles,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
        WriteIndented = true
    };

    /// <summary>
    /// Lazily filled cache of MetadataJson; it stays null until the first AddMetadata or
    /// GetMetadata call.
    /// </summary>
    private Dictionary<string, object> Metadata;

    public string Id { get; set; }

    public DateTime Created { get; set; }

    /// <summary>
    /// Stored in the "Metadata" column and written to JSON as "_props".
    /// </summary>
    [Column("Metadata")]
    [JsonPropertyName("_props")]
    public string MetadataJson { get; set; } = "{}";

    public BaseModel()
    {
    }

    /// <summary>
    /// Copies the stored fields but not the metadata cache, so the copy parses MetadataJson again
    /// on first metadata access.
    /// </summary>
    public BaseModel(BaseModel baseModel)
    {
        Created = baseModel.Created;
        MetadataJson = baseModel.MetadataJson;
        Id = baseModel.Id;
        BaseFlags = baseModel.BaseFlags;
    }

    [Obsolete(
        "This property is obsolete, use Created instead. Only here for backwards compatability.")]
    [NotMapped]
    [JsonPropertyName("at")]
    public DateTime At
    {
        get => Created;
        set => Created = value;
    }

    public long BaseFlags { get; set; }
    /// <summary>
    /// The uint flag widens to long, so BaseFlags = 0x80000001 gives true.
    /// </summary>
    public bool HasBeenPushed => (BaseFlags & HasBeenPushedFlag) == HasBeenPushedFlag;

    public void AddMetadata<T>(string key, T value)
    {
        // Parsed without the shared options, so values read back arrive as JsonElement.
        if (Metadata == null) Metadata = JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson);

        Metadata[key] = value;
        MetadataJson = JsonSerializer.Serialize(Metadata, JsonSerializerOptions);
    }

    public T GetMetadata<T>(string key, T defaultValue)
    {
        if (Metadata == null) Metadata = JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson);

        if (!Metadata.TryGetValue(key, out var value)) return defaultValue;

        // Values added through AddMetadata on this instance keep their .NET type and are cast
        // directly; only values parsed from JSON are converted here.
        if (value is JsonElement element)
        {
            if (element.ValueKind == JsonValueKind.Array)
            {
                var elements = element.EnumerateArray().ToList();

                if (elements.Count == 0) return defaultValue;

                var first = elements[0];
                // The first element's kind decides the array type. For example, [1, 2.5] is a
                // Number array, but 2.5 is not an Int64, so the result is double[] {1.0, 2.5}.
                value = first.ValueKind switch
                {
                    JsonValueKind.String => elements.Select(i => i.GetString()).ToArray(),
                    JsonValueKind.Number => elements.All(i => i.TryGetInt64(out _))
                        ? elements.Select(i => i.GetInt64()).ToArray()
                        : elements.Select(i => i.GetDouble()).ToArray(),
                    JsonValueKind.True or JsonValueKind.False => elements.Select(i => i.GetBoolean()).ToArray(),
                    _ => elements.Select(i => (object)i.ToString()).ToArray()
                };

                // T must match the built array exactly, such as string[], long[], double[], bool[]
                // or object[].
                return (T)value;
            }

            // Whole numbers come back as long, so for 42 T must be long, not int. Objects stay
            // JsonElement.
            value = element.ValueKind switch
            {
                JsonValueKind.String => element.GetString(),
                JsonValueKind.Number => element.TryGetInt64(out _)
                    ? (object)element.GetInt64()
                    : element.GetDouble(),
                JsonValueKind.True or JsonValueKind.False => element.GetBoolean(),
                _ => element
            };
        }

        return (T)value;
    }

    public string ToJson()
    {
        // Passing GetType() serializes the properties of the derived class, not just BaseModel's.
        return JsonSerializer.Serialize(this, GetType(), JsonSerializerOptions);
    }

    public void ToJson(FileStream fileStream)
    {
        JsonSerializer.Serialize(fileStream, this, GetType(), JsonSerializerOptions);
    }

    public static T FromJson<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, JsonSerializerOptions);
    }
}
