/*
 * Stores one object of type T as a JSON file in the app cache directory and loads it back,
 * discarding the stored data once after the app version increases. The constructor derives both
 * file paths from the prefix and type name. It then compares the version recorded by the last save
 * with the running version to set ClearCache. Save writes the JSON and the current version under a
 * lock. TryLoadValue deletes the file on the first call after an upgrade and otherwise
 * deserializes it. Failures in either method are recorded on a diagnostics activity instead of
 * being thrown.
 */
using Dalreren.Sysanex.Common.Maui.Diagnostics;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Dalreren.Sysanex.Common.Maui.Services;

public class JsonStorage<T>
    where T : class
{
    private readonly JsonSerializerOptions serializerOptions;
    private string VersionFilePath { get; set; } = string.Empty;
    private readonly string currentVersion = string.Empty;
    private readonly Lock _saveLock = new();

    public JsonStorage(IJsonTypeInfoResolver typeInfoResolver, string? prefix = null)
    {
        var type = typeof(T);
        // With prefix "user" and T named Settings, the files are user_Settings.json and
        // user_Settings_version.txt; a null or blank prefix gives Settings.json.
        var normalizedPrefix = string.IsNullOrWhiteSpace(prefix) ? type.Name : prefix + "_" + type.Name;
        FilePath = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, normalizedPrefix + ".json");
        VersionFilePath = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, normalizedPrefix + $"_version.txt");

#pragma warning disable CA1416 // Validate platform compatibility
        var previousVersion = GetPreviousVersion();
        currentVersion = Microsoft.Maui.ApplicationModel.VersionTracking.Default.CurrentVersion + "." + Microsoft.Maui.ApplicationModel.VersionTracking.Default.CurrentBuild;
        ClearCache = LessThan(previousVersion, currentVersion);
#pragma warning restore CA1416 // Validate platform compatibility
        serializerOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            UnmappedMemberHandling = System.Text.Json.Serialization.JsonUnmappedMemberHandling.Disallow,
            TypeInfoResolver = JsonTypeInfoResolver.Combine([new DefaultJsonTypeInfoResolver(), typeInfoResolver]),
        };
    }

    public string FilePath { get; set; }
    public bool ClearCache { get; set; }

    private string GetPreviousVersion()
    {
        return File.Exists(VersionFilePath) ? File.ReadAllText(VersionFilePath) : "0.0.0.0";
    }

    /// <summary>
    /// Exceptions, including the null argument check, are recorded on the activity and not
    /// rethrown, so the caller gets no signal of whether the save succeeded.
    /// </summary>
    public void Save(T data)
    {
        using var activity = CommonMauiDiagnosticConfig.Source.StartActivity(nameof(Save));

        try
        {
            activity?.SetTag("file.path", FilePath);
            ArgumentNullException.ThrowIfNull(data);

            SaveInternal(data);
        }
        catch (Exception exception)
        {
            activity?.AddException(exception);
            activity?.EnrichWithSourceCodeAttributes();
            activity?.SetStatus(ActivityStatusCode.Error);
        }
    }

    private void SaveInternal(T data)
    {
        lock (_saveLock)
        {
            var json = JsonSerializer.Serialize(data, GetTypeInfo());
            File.WriteAllText(FilePath, json);
            // Writing the version after the data ties the stored file to the build that wrote it.
            File.WriteAllText(VersionFilePath, currentVersion);
        }
    }

    public bool TryLoadValue([NotNullWhen(true)] out T? value)
    {
        using var activity = CommonMauiDiagnosticConfig.Source.StartActivity(nameof(TryLoadValue));
        activity?.SetTag("file.path", FilePath);

        try
        {
            if (ShouldClearCache())
            {
                // After clearing, the method returns false even though a file existed.
                Clear();
            }
            else if (File.Exists(FilePath))
            {
                var json = File.ReadAllText(FilePath);

                if (!string.IsNullOrWhiteSpace(json))
                {
                    value = JsonSerializer.Deserialize(json, GetTypeInfo());

                    return value is not null;
                }
            }

            value = null;

            return false;
        }
        catch (Exception exception)
        {
            activity?.EnrichWithSourceCodeAttributes();
            activity?.AddException(exception);
            activity?.SetStatus(ActivityStatusCode.Error);

            value = null;

            return false;
        }
    }

    private void Clear()
    {
        lock (_saveLock)
        {
            Activity.Current?.AddEvent(new ActivityEvent("Clear cache"));
            File.Delete(FilePath);
        }
    }

    /// <summary>
    /// The flag is consumed here, so the cache is cleared at most once per instance unless
    /// ClearCache is set to true again.
    /// </summary>
    private bool ShouldClearCache()
    {
        if (ClearCache is false)
        {
            return false;
        }

        ClearCache = false;
        return true;
    }

    private static bool LessThan(
        string version1String,
        string version2String)
    {
        if (!string.IsNullOrEmpty(version1String) && !string.IsNullOrEmpty(version2String))
        {
            // A version string that fails to parse also counts as lower, as does an empty one, so
            // unreadable versions lead to a clear.
            return !Version.TryParse(version1String, out var version1) ||
                        !Version.TryParse(version2String, out var version2) || version1 < version2;
        }

        return true;
    }

    private JsonTypeInfo<T> GetTypeInfo()
    {
        return (JsonTypeInfo<T>)serializerOptions.GetTypeInfo(typeof(T));
    }
}
