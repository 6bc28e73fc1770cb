/*
 * Holds app-wide paths and version text as static values computed once when the type is
 * initialized, and exposes user settings as properties backed by the platform Preferences store.
 * Every setting goes through the private Get and Save helpers. The key is the property name or,
 * for per-peripheral values, the peripheral type plus a suffix. Instance properties are reached
 * through the lazily created Default object, while the peripheral helpers are static, and both
 * read and write the same store. GetHtmlHeaders builds the head elements used when test reports
 * are rendered to HTML.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using Microsoft.Maui.Storage;
using System.Reflection;
using System.Xml.Linq;
using Dalreren.Sysanex.Common.Utils;

namespace PelteMex.Utils;

public class AppSettings
{
    private static AppSettings _default;
    /// <summary>
    /// Created on the first access of Default and reused afterwards. It carries no state of its
    /// own, so every instance reads the same stored values.
    /// </summary>
    public static AppSettings Default => _default ??= new AppSettings();
    public static string AppName { get; } = "Bionic Connect";
    public static string AppFullName { get; } = $"{AppName} {Version}";
    /// <summary>
    /// Recomputed on each access, unlike the folder and file properties below, which capture its
    /// value once when the type is initialized.
    /// </summary>
    public static string BaseFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Dalreren\" + AppName;
    public static string DataBaseFolder { get; } = Path.Combine(BaseFolder, "Db");
    public static string LogFolder { get; } = Path.Combine(BaseFolder, "Logs");
    /// <summary>
    /// The UTC date is taken once at type initialization, so a process that keeps running past
    /// midnight UTC keeps writing to the first day's file name. FieldUpdateTestGroup reads this
    /// file to attach log lines to failed tests.
    /// </summary>
    public static string LogFilePath { get; } = Path.Combine(LogFolder, $"dalreren_hotfix_{DateTimeOffset.UtcNow:yyyy-MM-dd}.txt");
    public static string ReportFolder { get; } = Path.Combine(BaseFolder, "Reports");
    public static string ReportFilePath { get; } = Path.Combine(ReportFolder, $"dalreren_hotfix_{DateTimeOffset.UtcNow:yyyy-MM-dd}.html");
    public static Version CurrentVersion { get; } = Assembly.GetExecutingAssembly().GetName()?.Version ?? new Version(0, 0, 0, 0);
    public static string Version { get; } = $"{CurrentVersion.Major}.{CurrentVersion.Minor}.{CurrentVersion.Build}.{CurrentVersion.Revision}";

    private static readonly string[] HtmlHeaders =
    [
        "https://fonts.googleapis.com/css?family=Open+Sans:300italic,400italic,400,300,600,700", 
        "https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/css/bootstrap.min.css", 
        "https://ajax.googleapis.com/ajax/libs/jquery/3.3.1/jquery.min.js", 
        "https://maxcdn.bootstrapcdn.com/bootstrap/3.3.7/js/bootstrap.min.js", 
        "https://cdnjs.cloudflare.com/ajax/libs/Chart.js/2.7.3/Chart.bundle.js"
    ];

    /// <summary>
    /// Reads the build time from the entry assembly's informational version, after a "+build"
    /// marker, in the form yyyyMMddHHmmss. Returns default(DateTime) when the attribute is absent
    /// or the text after the marker does not parse, and throws when the marker is missing.
    /// </summary>
    public static DateTime GetBuildDate()
    {
        AssemblyInformationalVersionAttribute? assemblyInformationalVersion = (Assembly.GetEntryAssembly() ?? throw new Exception("Assembly.GetEntryAssembly() returned NULL")).GetCustomAttribute<AssemblyInformationalVersionAttribute>();
        if (assemblyInformationalVersion?.InformationalVersion != null)
        {
            string version = assemblyInformationalVersion.InformationalVersion;
            int index = version.IndexOf("+build");
            // index is -1 when the marker is absent, which takes the else branch and throws. A
            // marker at position 0 also throws, since version text must come before it.
            if (index > 0)
            {
                // Everything after the marker must be exactly the 14 digits of the format. Any
                // further suffix makes TryParseExact fail, and the method then returns default.
                version = version[(index + "+build".Length)..];
                if (DateTime.TryParseExact(version, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime result))
                    return result;
            }
            else
            {
                throw new Exception("Missing from project file:\n<PropertyGroup>\n<SourceRevisionId>build$([System.DateTime]::UtcNow.ToString(\"yyyyMMddHHmmss\"))\n</SourceRevisionId>\n</PropertyGroup>");
            }
        }
        return default;
    }

    public DateTime LastLogin
    {
        // DateTime values are stored natively and read back as DateTime; a missing value
        // comes back as DateTime.MinValue.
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

    public static List<XElement> GetHtmlHeaders()
    {
        List<XElement> buffer = [];
        foreach (string item in HtmlHeaders)
        {
                // Round-trips the entry through Uri, which throws UriFormatException for text that
                // is not an absolute URI.
                string fileName = new Uri(item).ToString();
                // Only URLs ending in .js or .css, compared case-insensitively, produce an
                // element; any other entry is left out of the list. The single-space content keeps
                // the script element from being serialized as self-closing, which HTML parsers do
                // not treat as closed.
                if (item.ToLower().EndsWith(".js"))
                    buffer.Add(new XElement("script", new XAttribute("src", fileName), " "));
                else if (item.ToLower().EndsWith(".css"))
                    buffer.Add(new XElement("link", new XAttribute("href", fileName), new XAttribute("rel", "stylesheet"), new XAttribute("type", "text/css")));
        }
        // The shared style element is always appended last, after the external stylesheet and
        // script references.
        buffer.Add(DalrerenHtmlStyles.DalrerenStyle);
        return buffer;
    }

    /// <summary>
    /// The key combines the peripheral type's name with a suffix, so each peripheral type keeps its
    /// own last PIN code and serial number. An unset key yields an empty string.
    /// </summary>
    internal static string GetLastPinCode(PeripheralType peripheralType)
    {
        return Get($"{peripheralType}_LastPinCode", "");
    }
    internal static void SetLastPinCode(PeripheralType peripheralType, string code)
    {
        Save($"{peripheralType}_LastPinCode", code);
    }
    internal static string GetLastSerialNumber(PeripheralType peripheralType)
    {
        return Get($"{peripheralType}_LastSerialNumber", "");
    }
    internal static void SetLastSerialNumber(PeripheralType peripheralType, string sn)
    {
        Save($"{peripheralType}_LastSerialNumber", sn);
    }

    /// <summary>
    /// Writes under the given key, replacing any earlier value.
    /// </summary>
    private static void Save<T>(string key, T value) => Preferences.Default.Set(key, value);
    /// <summary>
    /// DateTime has its own branch: the boxed default is unboxed to DateTime so Get is called with
    /// a DateTime-typed default, and the result is boxed back to T. Other types go through the
    /// generic Get, which returns default_ when the key has no stored value.
    /// </summary>
    private static T Get<T>(string key, T default_)
    {
        if (typeof(T) == typeof(DateTime))
        {
            DateTime dateTime = Preferences.Default.Get(key, (DateTime)(object)default_!);
            return (T)(object)dateTime;
        }
        else
        {
            return Preferences.Default.Get(key, default_!);
        }
    }
}
