/*
 * Persists one object of type T as a JSON file in the MAUI cache directory, next to a text file
 * holding the app version that last wrote it. The constructor derives both paths and compares the
 * stored version with the running one, setting ClearCache when the stored version is older or
 * unreadable. The next TryLoadValue then deletes the data file once instead of reading it, and
 * later loads deserialize normally. Save and TryLoadValue record failures on a tracing activity
 * and do not throw.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

using Dalreren.Sysanex.Common.Maui.Diagnostics;

using SysPath = System.IO.Path;

namespace Dalreren.Sysanex.Common.Maui.Services;

/// <summary>
/// Service for storing and retrieving data as JSON files in the application's cache directory.
/// </summary>
/// <typeparam name="T">The type of data to be stored.</typeparam>
public class JsonStorage<T>
    where T : class
{
    private string VersionFilePath { get; set; } = string.Empty;
    private readonly Lock _saveLock = new();
    private readonly JsonSerializerOptions serializerOptions;
    private readonly string currentVersion = string.Empty;

    public JsonStorage(IJsonTypeInfoResolver typeInfoResolver, string? prefix = null)
    {
        Type type = typeof(T);
        // With prefix "cart" and T named Basket, the files are cart_Basket.json and
        // cart_Basket_version.txt; without a prefix they are Basket.json and Basket_version.txt.
        string filePrefix = string.IsNullOrWhiteSpace(prefix)
            ? type.Name
            : $"{prefix}_{type.Name}";

        FilePath = SysPath.Combine(FileSystem.CacheDirectory, $"{filePrefix}.json");
        VersionFilePath = SysPath.Combine(FileSystem.CacheDirectory, $"{filePrefix}_version.txt");

        var previousVersion = GetPreviousVersion();
        currentVersion = $"{VersionTracking.Default.CurrentVersion}.{VersionTracking.Default.CurrentBuild}";

        ClearCache = LessThan(previousVersion, currentVersion);

        // Unknown JSON members are rejected, so a file written for an older shape of T fails to
        // deserialize and TryLoadValue returns false instead of a partial object.
        serializerOptions = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
            TypeInfoResolver = JsonTypeInfoResolver.Combine(
                new DefaultJsonTypeInfoResolver(),
                typeInfoResolver)
        };
    }

    public string FilePath { get; set; }

    public bool ClearCache { get; set; }

    private string GetPreviousVersion()
    {
        if (File.Exists(VersionFilePath))
        {
            return File.ReadAllText(VersionFilePath);
        }

        return "0.0.0.0";
    }

    /// <summary>
    /// Save data to file with tracing via OpenTelemetry (ActivitySource)
    /// </summary>
    public void Save(T data)
    {
        using var activity = CommonMauiDiagnosticConfig.Source.StartActivity(
            "Save",
            ActivityKind.Internal);
        // Exceptions, including the null-argument check, are caught and only recorded on the
        // activity; the caller is not told that a save failed.
        try
        {
            activity?.SetTag("file.path", FilePath);
            ArgumentNullException.ThrowIfNull(data);

            SaveInternal(data);
        }
        catch (Exception ex)
        {
            activity?.AddException(ex);
            activity?.EnrichWithSourceCodeAttributes();
            activity?.SetStatus(ActivityStatusCode.Error);
        }
    }

    private void SaveInternal(T data)
    {
        // Holding the lock across both writes keeps the data and version files from interleaving
        // with another Save or with Clear.
        using var scope = _saveLock.EnterScope();

        string json = JsonSerializer.Serialize(data, GetTypeInfo());
        File.WriteAllText(FilePath, json);
        // Writing the current version after the data means the next construction compares equal
        // versions and leaves this file in place.
        File.WriteAllText(VersionFilePath, currentVersion);
    }

    public bool TryLoadValue([NotNullWhen(true)] out T? value)
    {
        using var activity = CommonMauiDiagnosticConfig.Source.StartActivity(
            "TryLoadValue",
            ActivityKind.Internal);
        
        activity?.SetTag("file.path", FilePath);
        try
        {
            if (ShouldClearCache())
            {
                Clear();
            }
            else if (File.Exists(FilePath))
            {
                string json = File.ReadAllText(FilePath);

                if (!string.IsNullOrWhiteSpace(json))
                {
                    value = JsonSerializer.Deserialize(json, GetTypeInfo());
                    // A JSON literal null deserializes to null and returns false; a blank file or
                    // a missing file falls through to the same false result.
                    return value is not null;
                }
            }

            value = null;

            return false;
        }
        catch (Exception ex)
        {
            activity?.EnrichWithSourceCodeAttributes();
            activity?.AddException(ex);
            activity?.SetStatus(ActivityStatusCode.Error);
            value = null;
            return false;
        }
    }

    private void Clear()
    {
        using var scope = _saveLock.EnterScope();
        Activity.Current?.AddEvent(new ActivityEvent("Clear cache"));
        File.Delete(FilePath);
    }

    private bool ShouldClearCache()
    {
        if (!ClearCache)
        {
            return false;
        }

        // The flag is reset before returning, so only the first load after construction clears the
        // file; each new JsonStorage instance recomputes the flag.
        ClearCache = false;

        return true;
    }


    private static bool LessThan(string? version1String, string? version2String)
    {
        if (string.IsNullOrEmpty(version1String) || string.IsNullOrEmpty(version2String))
        {
            return true;
        }

        if (!Version.TryParse(version1String, out var version1) || !Version.TryParse(version2String, out var version2))
        {
            return true;
        }

        return version1 < version2;
    }


    private JsonTypeInfo<T> GetTypeInfo()
    {
        // JsonTypeInfoResolver.Combine uses the first resolver that returns metadata, so the
        // default reflection resolver is asked before the supplied one.
        return (JsonTypeInfo<T>)serializerOptions.GetTypeInfo(typeof(T));
    }
}
