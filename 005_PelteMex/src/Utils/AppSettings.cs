/*
 * Stores the app's settings and file locations, backed by the platform preference store. Folder
 * and file paths are built under the local application data folder. The build date is parsed from
 * the entry assembly's informational version. Typed properties on the shared Default instance, and
 * static helpers keyed per peripheral type, all pass through one private Get/Save pair. The
 * instance itself holds no values, so every reader and writer shares the same stored keys. Report
 * pages get their stylesheet and script elements from a fixed list of library URLs.
 */
using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace PelteMex.Utils;

public class AppSettings
{
    public static string AppName { get; } = "Bionic Connect";
    public static string AppFullName { get; } = $"{AppName} {Version}";
    /// <summary>
    /// BaseFolder is recomputed on every access, while the paths below are computed once, when the
    /// class is first used.
    /// </summary>
    public static string BaseFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dalreren", AppName);
    public static string DataBaseFolder { get; } = Path.Combine(BaseFolder, "Db");
    public static string LogFolder { get; } = Path.Combine(BaseFolder, "Logs");
    /// <summary>
    /// The UTC date in the file name is captured once at type initialization, so a session that
    /// runs past UTC midnight keeps writing to the file named for its first day.
    /// </summary>
    public static string LogFilePath { get; } =
        Path.Combine(LogFolder, $"dalreren_hotfix_{DateTimeOffset.UtcNow:yyyy-MM-dd}.txt");
    public static string ReportFolder { get; } = Path.Combine(BaseFolder, "Reports");
    public static string ReportFilePath { get; } =
        Path.Combine(ReportFolder, $"dalreren_hotfix_{DateTimeOffset.UtcNow:yyyy-MM-dd}.html");
    public static Version CurrentVersion { get; } =
        Assembly.GetExecutingAssembly().GetName()?.Version ?? new Version(0, 0, 0, 0);
    public static string Version { get; } = $@"{CurrentVersion.Major}.{CurrentVersion.Minor}.{CurrentVersion.Build}.{CurrentVersion.Revision}";
    
    /// <summary>
    /// Created on first access; since settings live in Preferences rather than in fields, any
    /// instance would read the same values.
    /// </summary>
    public static AppSettings Default => _default ??= new AppSettings();
    private static AppSettings? _default;

    /// <summary>
    /// Expects an informational version ending in "+build" followed by a 14-digit yyyyMMddHHmmss
    /// stamp; for "1.0+build" plus the stamp, the marker is found at index 3 and the stamp begins
    /// at index 9.
    /// </summary>
    public static DateTime GetBuildDate() 
    {
        AssemblyInformationalVersionAttribute? attribute =
            (Assembly.GetEntryAssembly() ?? throw new Exception("Assembly.GetEntryAssembly() returned NULL"))
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>();


        if (attribute?.InformationalVersion is not null)
        {
            string version = attribute.InformationalVersion;

            int index = version.IndexOf("+build");
            // A marker that is absent or at position 0 takes the else branch and throws; a stamp
            // that fails to parse, or a missing attribute, returns default(DateTime) instead.
            if (index > 0)
            {
                version = version.Substring(index + "+build".Length);
                if (DateTime.TryParseExact(version, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
                    return result;
            }
            else
            {
                throw new Exception("Missing from project file:\n" +
                    "<PropertyGroup>\n" +
                    "<SourceRevisionId>build$([System.DateTime]::UtcNow.ToString(\"yyyyMMddHHmmss\"))\n" +
                    "</SourceRevisionId>\n" +
                    "</PropertyGroup>");
            }
        }

        return default(DateTime);
    }


    /// <summary>
    /// Each key is the property's own name through nameof, so renaming a property changes its key
    /// and previously stored values are no longer read.
    /// </summary>
    public DateTime LastLogin 
    {
        get => Get(nameof(LastLogin), DateTime.MinValue);
        set => Save(nameof(LastLogin), value);
    }

    public string CurrentLanguage 
    {
		 get => Get(nameof(CurrentLanguage), "en-US");
		 set => Save(nameof(CurrentLanguage), value);
    }

    public int RheoMinBatteryStatus
	{
		get => Get(nameof(RheoMinBatteryStatus), 30);
		set => Save(nameof(RheoMinBatteryStatus), value);
    }

    public string Email
	{
		get => Get(nameof(Email), "");
		set => Save(nameof(Email), value);
    }

    public bool RememberMe
	{
		get => Get(nameof(RememberMe), false);
		set => Save(nameof(RememberMe), value);
    }

	public string CloudUrl
	{
		get => Get(nameof(CloudUrl), "");
		set => Save(nameof(CloudUrl), value);
    }

	public int LastLogLine
	{
		get => Get(nameof(LastLogLine), 0);
		set => Save(nameof(LastLogLine), value);
    }

    public string TranslationCutOffDate
    {
        get => Get(nameof(TranslationCutOffDate), "2025-01-01T00:00:00.00");
        set => Save(nameof(TranslationCutOffDate), value);
    }

    public string TranslationTag
    {
        get => Get(nameof(TranslationTag), string.Empty);
        set => Save(nameof(TranslationTag), value);
    }

    public bool ForceUpdate
    {
        get => Get(nameof(ForceUpdate), false);
        set => Save(nameof(ForceUpdate), value);
    }

    private static readonly string[] HtmlHeaders = new string[]
    {
        @"https://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,400,300,600,700",
        @"https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/css/bootstrap.min.css",
        @"https://ajax.googleapis.com/ajax/libs/jquery/3.3.1/jquery.min.js",
        @"https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/js/bootstrap.min.js",
        @"https://cdnjs.cloudflare.com/ajax/libs/Chart.js/2.7.3/Chart.bundle.js"
    };

    /// <summary>
    /// Builds head elements by file extension, compared case-insensitively: ".js" becomes a script
    /// element and ".css" a stylesheet link, while an entry ending in neither adds nothing.
    /// </summary>
    public static List<XElement> GetHtmlHeaders()
    {
        var headers = new List<XElement>();

        foreach (string url in HtmlHeaders)
        {
            // Passing through Uri means a malformed entry throws UriFormatException instead of
            // being emitted.
            string href = new Uri(url).ToString();

            if (url.ToLower().EndsWith(".js"))
                headers.Add(new XElement("script", new XAttribute("src", href), " "));
            else
            if (url.ToLower().EndsWith(".css"))
                headers.Add(new XElement("link",
                    new XAttribute("href", href),
                    new XAttribute("rel", "stylesheet"),
                    new XAttribute("type", "text/css")));
        }

        // Added after the library stylesheets, so in document order its rules come after theirs.
        headers.Add(DalrerenHtmlStyles.DalrerenStyle);

        return headers;
    }

    /// <summary>
    /// Keys are prefixed with the enum member's name, so each peripheral type keeps its own last
    /// value, for example "X_LastPinCode" for a member X.
    /// </summary>
    internal static string GetLastPinCode(PeripheralType peripheralType) =>
        Get($"{peripheralType}_LastPinCode", "");

    internal static void SetLastPinCode(PeripheralType peripheralType, string code) =>
        Save($"{peripheralType}_LastPinCode", code);

    internal static string GetLastSerialNumber(PeripheralType peripheralType) =>
        Get($"{peripheralType}_LastSerialNumber", "");

    internal static void SetLastSerialNumber(PeripheralType peripheralType, string sn) =>
        Save($"{peripheralType}_LastSerialNumber", sn);

    internal static string GetLastFirmwareReleaseCode(PeripheralType peripheralType) =>
        Get($"{peripheralType}_LastFirmwareReleaseCode", "");

    internal static void SetLastFirmwareReleaseCode(PeripheralType peripheralType, string code) =>
        Save($"{peripheralType}_LastFirmwareReleaseCode", code);

    private static void Save<T>(string key, T value) =>
        Preferences.Default.Set(key, value);

    /// <summary>
    /// DateTime values are read back in the same native form that Save stores them in.
    /// </summary>
    private static T Get<T>(string key, T default_)
    {
        if (typeof(T) == typeof(DateTime))
        {
            // The cast through object is needed because a generic T cannot be converted to
            // DateTime directly; this selects the DateTime overload of Preferences.Get.
            DateTime dt = Preferences.Default.Get(key, (DateTime)(object)default_);
            return (T)(object)dt;
        }

        return Preferences.Default.Get(key, default_);
    }
}
