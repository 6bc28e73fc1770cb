/*
 * Keeps named settings in memory and persists them all as one indented JSON file, stamping each
 * value with the UTC time of its last save. The constructor loads the file when it exists and
 * falls back to an empty store if reading or parsing throws. Save updates one entry and then
 * rewrites the whole file. Get converts the stored object back to the requested type, because
 * values loaded from disk come back as JsonElement.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Utils;

public class JsonSettings : SettingsBase
{
    private readonly string jsonFile;

    private class SettingData
    {
        /// <summary>
        /// Created is written after Settings, since properties without an order attribute default
        /// to order 0.
        /// </summary>
        [JsonPropertyOrder(1)]
        public DateTime Created { get; set; } = DateTime.UtcNow;

        public Dictionary<string, Setting> Settings { get; set; } = new();
    }

    private readonly SettingData data;

    private class Setting
    {
        public object Value { get; set; }
        public DateTime Created { get; set; }
    }

    private static readonly JsonSerializerOptions JsonSerializerOptions = new() { WriteIndented = true };

    /// <summary>
    /// Both locks are static, so every JsonSettings instance in the process shares them, even
    /// instances that point at different files.
    /// </summary>
    private static readonly object fileLock = new();
    private static readonly object valueLock = new();

    public JsonSettings(string jsonFile)
    {
        this.jsonFile = jsonFile;
        var json = "";

        if (File.Exists(jsonFile))
        {
            lock (fileLock)
            {
                try
                {
                    json = ReadAllTextFromFile(jsonFile);
                    data = JsonSerializer.Deserialize<SettingData>(json) ?? new();
                    return;
                }
                catch
                {
                }
            }
        }

        data = new();
    }

    protected override void Save<T>(string key, T value)
    {
        lock (valueLock)
        {
            if (!data.Settings.ContainsKey(key)) data.Settings[key] = new();
            data.Settings[key].Value = value;
            data.Settings[key].Created = DateTime.UtcNow;
        }

        // Serializing happens under both fileLock and valueLock, so no other thread's Save can
        // change the dictionary while it is being written out.
        lock (fileLock)
        {
            string json;
            lock (valueLock) json = JsonSerializer.Serialize(data, JsonSerializerOptions);
            WriteAllTextToFile(jsonFile, json);
        }
    }

    protected virtual string ReadAllTextFromFile(string file)
    {
        return File.ReadAllText(file);
    }

    protected virtual void WriteAllTextToFile(string file, string txt)
    {
        File.WriteAllText(file, txt);
    }

    protected override T Get<T>(string key, T default_ = default)
    {
        object value = null;
        lock (valueLock)
        {
            // A missing key returns the caller's default_ without conversion.
            if (!data.Settings.ContainsKey(key)) return default_;
            value = data.Settings[key].Value;
        }

        if (value is JsonObject jsonObject)
        {
            return jsonObject.GetValue<T>();
        }

        if (value is JsonArray jsonArray)
        {
            return jsonArray.GetValue<T>();
        }

        if (value is JsonElement json)
        {
            if (json.ValueKind == JsonValueKind.String)
            {
                return (T)Convert.ChangeType(json.GetString(), typeof(T));
            }

            if (json.ValueKind == JsonValueKind.Number)
            {
                // Numbers pass through double before the final conversion, so a stored 3 read as
                // int? targets int and yields 3; enums use the integer value instead.
                var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (target.IsEnum) return (T)Enum.ToObject(target, json.GetInt64());
                return (T)Convert.ChangeType(json.GetDouble(), target);
            }

            return json.Deserialize<T>(JsonSerializerOptions);
        }

        // Values saved during this run keep their original type and are returned directly;
        // otherwise Convert.ChangeType handles cases such as a stored int read as long.
        return value is T typed ? typed : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
    }

    /// <summary>
    /// Always true, because the constructor loads the file synchronously.
    /// </summary>
    [JsonIgnore]
    public override bool IsReady => true;
}
