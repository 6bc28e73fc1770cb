/*
 * Loads a catalog of named constants grouped into categories from JSON, taken from an embedded
 * resource, a file or a byte array, and answers questions about it. It finds categories and
 * constants by name or value, identifies a device by matching a serial number against regex
 * patterns, and describes device apps. It filters reports, actions, variables, bulk types and
 * reboot modes by bitmask support rules, and can render the whole catalog as an HTML reference
 * page. Instance creates one shared object lazily from the source chosen by ConfigureInstance, so
 * that call must come before the first read or the catalog is reloaded on the next read. Name
 * lookups are cached in dictionaries guarded by one lock. A "magic" checksum derived from
 * GetHashCode lets callers check that the stored content matches its recorded value.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Utils;
using VariableType = Dalreren.Sysanex.Common.Models.VariableType;
using VariableTypes = Dalreren.Sysanex.Common.Models.VariableTypes;

namespace Dalreren.Sysanex.Common.Constants;

/// <summary>
/// Root of the JSON document: a description, a version, two magic strings and the category list,
/// plus lookup caches that fill up as queries arrive.
/// </summary>
public class BionicConstants
{
    /// <summary>
    /// Guards only the creation of the shared instance; the lookup caches use cacheLock instead.
    /// </summary>
    private static readonly Lock syncRoot = new();
    /// <summary>
    /// Stays null until Instance is first read, and ConfigureInstance sets it back to null so the
    /// next read reloads.
    /// </summary>
    private static BionicConstants instance;

    public string Description { get; set; }

    public long Version { get; set; }

    /// <summary>
    /// The JSON key "magic" maps to MagicV2, while "magic3" maps to Magic, which is the value
    /// UpdateMagic writes and IsMagicValid checks.
    /// </summary>
    [JsonPropertyName("magic")]
    public string MagicV2 { get; set; }

    [JsonPropertyName("magic3")]
    public string Magic { get; set; }

    public CategoryList Categories { get; set; }

    /// <summary>
    /// CamelCase names and skipped comments apply when reading; indented output is used when
    /// CreateHtml serializes parameters and report definitions.
    /// </summary>
    private static JsonSerializerOptions JsonSerializerOptions { get; } = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        ReadCommentHandling = JsonCommentHandling.Skip
    };

    /// <summary>
    /// Update how the instance is configured.  Setting it to resource clears source json path
    /// </summary>
    /// <param name="source"></param>
    /// <param name="jsonFile"></param>
    /// <param name="jsonBytes"></param>
    /// <exception cref="ArgumentException"></exception>
    public static void ConfigureInstance(BionicConstantSource source, string jsonFile = null, byte[] jsonBytes = null)
    {
        // Resource mode takes no file, and JsonFile mode must have one; the byte array is stored
        // as given whatever the mode.
        if (source == BionicConstantSource.Resource && jsonFile != null)
        {
            throw new ArgumentException("Cannot specify resource and json file");
        }

        if (source == BionicConstantSource.JsonFile && jsonFile == null)
        {
            throw new ArgumentException("Cannot specify json file source and null json file");
        }

        // Setting instance to null makes the next Instance read load from the new source; objects
        // already obtained from the old instance keep their data.
        ConstantSource = source;
        ConstantJson = jsonFile;
        ConstantBytes = jsonBytes;
        instance = null;
    }

    public static BionicConstants Instance
    {
        get
        {
            // The outer check skips the lock once loaded; the inner check stops a second thread
            // that waited on the lock from loading again.
            if (instance == null)
            {
                using (syncRoot.EnterScope())
                {
                    if (instance == null)
                    {
                        // Any source other than JsonFile or ByteArray loads the unversioned
                        // resource; if that resource is missing FromResource returns null,
                        // instance stays null and the next read tries again.
                        instance = ConstantSource switch
                        {
                            BionicConstantSource.JsonFile => FromJsonFile(ConstantJson),
                            BionicConstantSource.ByteArray => FromByteArray(ConstantBytes),
                            _ => FromResource()
                        };
                        // Runs after instance is assigned, so any read of Instance made during the
                        // refresh returns the new object instead of starting another load.
                        VariableTypes.RefreshFromConstants();
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Static configuration shared by all callers; the default is the embedded resource, which
    /// needs no file or bytes.
    /// </summary>
    public static BionicConstantSource ConstantSource { get; private set; } = BionicConstantSource.Resource;
    public static string ConstantJson { get; private set; } = null;
    public static byte[] ConstantBytes { get; private set; } = null;
    /// <summary>
    /// Built in PostInit and not serialized; it stays null if building it threw.
    /// </summary>
    [JsonIgnore] public CommonConstants Common { get; private set; }
    /// <summary>
    /// Constant keys are the full "CATEGORY.CONSTANT" text the caller passed, compared ignoring
    /// case, so "var.X" and "VAR.x" share one entry.
    /// </summary>
    private readonly Dictionary<string, Category> categoryCache = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, Constant> constantCache = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Keyed by "deviceApp.category" with the default, case-sensitive comparer, unlike the two
    /// caches above.
    /// </summary>
    private readonly Dictionary<string, List<Constant>> supportedConstantsByDeviceAppCache = new();
    /// <summary>
    /// Every read and write of the three caches happens under this lock; the scans over Categories
    /// run outside it.
    /// </summary>
    private readonly Lock cacheLock = new();

    private readonly ILogger<BionicConstants> logger;
    /// <summary>
    /// These alternate lookups let span keys probe the caches without first building a string.
    /// </summary>
    private readonly Dictionary<string, Constant>.AlternateLookup<ReadOnlySpan<char>> constantCacheLookup;
    private readonly Dictionary<string, Category>.AlternateLookup<ReadOnlySpan<char>> categoryCacheLookup;
    private readonly Dictionary<string, List<Constant>>.AlternateLookup<ReadOnlySpan<char>> supportedConstantsByDeviceAppCacheLookup;

    /// <summary>
    /// Needs Manager.Instance to be ready because the logger comes from it; giving Categories an
    /// empty list bound to this object means an instance built without JSON still has one.
    /// </summary>
    public BionicConstants()
    {
        logger = Manager.Instance.LoggerFactory.CreateLogger<BionicConstants>();
        Categories = new CategoryList(this);
        constantCacheLookup = constantCache.GetAlternateLookup<ReadOnlySpan<char>>();
        categoryCacheLookup  = categoryCache.GetAlternateLookup<ReadOnlySpan<char>>();
        supportedConstantsByDeviceAppCacheLookup = supportedConstantsByDeviceAppCache.GetAlternateLookup<ReadOnlySpan<char>>();
    }

    /// <summary>
    /// Errors are logged rather than thrown, so a loaded catalog is still returned when Common
    /// fails to build, with Common left null; the magic computed here is discarded.
    /// </summary>
    private void PostInit()
    {
        try
        {
            Common = new CommonConstants(this);
            CalculateMagic();
        }
        catch (Exception e)
        {
            logger.LogError(e, "Unable to init Common constants.  This is never good");
        }
    }


    /// <summary>
    /// Resource names are prefix, an optional "_N" version, then ".json", for example
    /// "...Assets.sysanex_3.json".
    /// </summary>
    private const string sysanex_json_prefix = "Dalreren.Sysanex.Common.Constants.Assets.sysanex";
    private const string sysanex_json_n_prefix = "Dalreren.Sysanex.Common.Constants.Assets.sysanex_";
    private const string sysanex_json_postfix = ".json";

    /// <summary>
    /// Folds the description's CRC16, the version cut to int, and each category's hash in list
    /// order, so reordering categories changes the result. With a description CRC of 5 and version
    /// 2: 17*23+5 = 396, then 396*23+2 = 9110. Magic is not part of it, so storing a new magic
    /// leaves the hash unchanged.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = 17;
        hashCode = hashCode * 23 + CRC16Utils.SafeCRC16(Description);
        hashCode = hashCode * 23 + (int) Version;
        if (Categories == null)
        {
            hashCode *= 23;
        }
        else
        {
            foreach (var cat in Categories)
            {
                hashCode = hashCode * 23 + (cat != null ? cat.GetHashCode() : 0);
            }
        }

        return hashCode;
    }

    public static List<int> VersionsFromResource()
    {
        var versions = new List<int>();
        var names = GetMyAss().GetManifestResourceNames();
        if (names != null && names.Length > 0)
        {
            foreach (var name in names)
            {
                // Only names of the form prefix_N.json count, so "...sysanex_12.json" yields 12.
                // The unversioned sysanex.json and non-numeric suffixes are skipped.
                if (name.StartsWith(sysanex_json_n_prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (int.TryParse(name.Replace(sysanex_json_n_prefix, "", StringComparison.InvariantCultureIgnoreCase)
                                        .Replace(sysanex_json_postfix, "", StringComparison.InvariantCultureIgnoreCase),
                            out var version))
                    {
                        versions.Add(version);
                    }
                }
            }
        }

        // Sorted ascending, so the last entry is the highest version; the list is empty when no
        // versioned resource exists.
        return versions.OrderBy(i => i).ToList();
    }

    public static BionicConstants FromResource(int version = 0)
    {
        // Version 0 selects the unversioned sysanex.json, and 7 selects sysanex_7.json. A missing
        // resource returns null instead of throwing.
        var ver = version == 0 ? "" : "_" + version;
        var resource = sysanex_json_prefix + ver + sysanex_json_postfix;
        var stream = GetMyAss().GetManifestResourceStream(resource);
        if (stream == null)
        {
            return null;
        }

        // Disposing the reader also closes the resource stream; parse errors from FromJson reach
        // the caller.
        using (StreamReader reader = new StreamReader(stream))
        {
            var result = reader.ReadToEnd();
            return FromJson(result);
        }
    }

    /// <summary>
    /// In an assembly-qualified name the element after the first comma is the assembly's name, so
    /// this loads the assembly that defines this type.
    /// </summary>
    private static Assembly GetMyAss()
    {
        var splitName = typeof(BionicConstants).AssemblyQualifiedName.Split(',')[1];
        return Assembly.Load(new AssemblyName(splitName));
    }

    public static BionicConstants FromJsonFile(string jsonFile)
    {
        // File read errors and parse errors both propagate to the caller.
        return FromJson(File.ReadAllText(jsonFile));
    }

    public static BionicConstants FromByteArray(byte[] bytes)
    {
        // The bytes are decoded as UTF-8 text and parsed like any other JSON.
        return FromJson(System.Text.Encoding.UTF8.GetString(bytes));
    }

    /// <summary>
    /// After deserializing, each category gets the root as its parent and each constant its
    /// category, and PostInit runs last so Common is built on a fully linked tree.
    /// </summary>
    public static BionicConstants FromJson(string json)
    {
        try
        {
            var ret = JsonSerializer.Deserialize<BionicConstants>(json, JsonSerializerOptions);
            foreach (var category in ret.Categories)
            {
                category.Parent = ret;
                foreach (var cnst in category.Constants)
                {
                    cnst.Parent = category;
                }
            }

            ret.PostInit();
            return ret;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public string CalculateMagic()
    {
        // CRC32 of a fixed text followed by the decimal hash code, so any change to description,
        // version or categories changes the magic.
        var crc32Magic = CRC32Utils.CRC32("there once was a man named tucker" + GetHashCode());
        // A result below 0x10000000 has 0x10000000 added, giving it an eighth hex digit:
        // 0x0000ABCD becomes 0x1000ABCD and prints as "1000ABCD".
        crc32Magic = crc32Magic < 0x10000000 ? crc32Magic + 0x10000000 : crc32Magic;

        return crc32Magic.ToString("X");
    }

    public void UpdateMagic()
    {
        Magic = CalculateMagic();
    }

    public bool IsMagicValid()
    {
        // An empty stored magic counts as invalid; the comparison is exact and ordinal, so a
        // stored value in lowercase hex would not match.
        return !string.IsNullOrEmpty(Magic) && CalculateMagic().Equals(Magic);
    }

    /// <summary>
    /// Gets the name of a Bionic device, based on its serial number
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public static string GetDeviceFromSerial(string serial)
    {
        // Scans devices in category order and returns the first whose platform, family and serial
        // pattern match; a pattern without anchors matches anywhere inside the serial. Returns
        // null when nothing matches.
        foreach (var device in Instance.GetCategory("DEVICE").Constants)
        {
            if (device.Metadata?.Platforms != null)
            {
                foreach (var platform in device.Metadata?.Platforms)
                {
                    foreach (var f in platform.Families)
                    {
                        foreach (var serialNumber in f.SerialNumbers)
                        {
                            if (Regex.IsMatch(serial, serialNumber))
                            {
                                return device.Name;
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets all the constants associated with a device.  First it figures out what device
    /// a serial number is tied too.  Next it grabs all constants tied to the device. 
    /// </summary>
    /// <param name="serialNumber"></param>
    /// <returns></returns>
    public DeviceInfo GetDeviceInfo(string serialNumber)
    {
        // The serial is matched twice, once to find the device name and again to find its platform
        // and family. When nothing matches, devName is null and the key becomes "DEVICE.", whose
        // name part is empty.
        var devName = GetDeviceFromSerial(serialNumber);
        var cnst = GetConstant("DEVICE." + devName);
        return cnst == null ? null : DeviceInfoFromConstant(cnst, serialNumber);
    }

    /// <summary>
    /// With no device name this tries every device in order and returns the first hit; with a name
    /// it checks only that device.
    /// </summary>
    public DeviceInfo GetDeviceInfo(string deviceJsonName, ReadOnlySpan<char> serialNumber)
    {
        if (string.IsNullOrEmpty(deviceJsonName))
        {
            foreach (var cnst in GetCategory("DEVICE").Constants)
            {
                var devInfo = DeviceInfoFromConstant(cnst, serialNumber);
                if (devInfo != null)
                {
                    return devInfo;
                }
            }

            return null;
        }
        
        var cnst2 = GetConstant("DEVICE." + deviceJsonName);
        return cnst2 == null ? null : DeviceInfoFromConstant(cnst2, serialNumber);
    }

    
    /// <summary>
    /// Walks platform, then family, then serial pattern, and the first regex match fills the
    /// result; Compiled asks the regex engine to compile each pattern on first use.
    /// </summary>
    private static DeviceInfo DeviceInfoFromConstant(Constant cnst, ReadOnlySpan<char> serialNumber)
    {
        if (cnst.Metadata == null)
        {
            return null;
        }

        // Metadata present but with no matching pattern falls through to null, the same as missing
        // metadata.
        foreach (var platform in cnst.Metadata.Platforms)
        {
            foreach (var family in platform.Families)
            {
                foreach (var serialNumber2 in family.SerialNumbers)
                {
                    if (Regex.IsMatch(serialNumber, serialNumber2, RegexOptions.Compiled))
                    {
                        return new DeviceInfo()
                        {
                            FamilyName = family.Name,
                            PlatformName = platform.Name,
                            Name = cnst.Name,
                            SerialNumber = serialNumber.ToString(),
                            Value = cnst.LongValue(),
                            SupportsVarBaseDisFirmwareRevision = platform.SupportsBaseDisFirmwareRevision
                        };
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Each access returns a new delegate. DeviceAppModeName keeps the part after the first dot of
    /// DeviceAppMode, so "DEVICE_APP_MODE.APP" gives "APP", and text without a dot throws. The
    /// long-to-uint casts keep only the low 32 bits: 0x1_00000003 becomes 3.
    /// </summary>
    private static Func<Constant, DeviceAppInfo> AsDeviceAppInfo => 
        appConstant => new DeviceAppInfo()
           {
               DeviceAppModeName = appConstant.Metadata.DeviceAppMode.Split('.')[1],
               DeviceAppMode = (uint)appConstant.DeviceAppModeLongValue(),
               SupportedBulks = (uint)appConstant.SupportBulksLongValue(),
               SupportedRebootModes = (uint)appConstant.SupportedRebootModesLongValue(),
               SupportedActions = (uint)appConstant.SupportedActionsLongValue(),
               SupportedReports = (uint)appConstant.SupportedReportsLongValue(),
               SupportedVariables = (uint)appConstant.SupportedVariablesLongValue(),
               FirmwareRevisionRegex = appConstant.Metadata.BaseDisFirmwareRevisionRegex,
               Name = appConstant.Name,
               Value = appConstant.LongValue()
           };

    /// <summary>
    /// Get the device app info from its, well, name
    /// </summary>
    /// <param name="deviceAppName"></param>
    /// <returns></returns>
    public static DeviceAppInfo GetDeviceAppInfo(string deviceAppName)
    {
        // Names are compared exactly and case-sensitively here, unlike GetConstant; an app without
        // metadata is skipped even when its name matches.
        foreach (var appConstant in Instance.GetCategory("DEVICE_APPS").Constants)
        {
            if (appConstant.Name.Equals(deviceAppName) && appConstant.Metadata != null)
            {
                return AsDeviceAppInfo(appConstant);
            }
        }
        return null;
    }

    public static DeviceAppInfo GetDeviceAppInfo(string deviceConstantName, string firmwareRevision)
    {
        // A null firmware revision returns at once, so the checks below only see empty or
        // non-empty text.
        if (firmwareRevision == null)
        {
            return null;
        }

        var userDevice = Instance.GetConstant("DEVICE." + deviceConstantName);

        if (userDevice == null)
        {
            return null;
        }

        // The device's value is the mask each app must fully contain: device 0x4 with app 0x6
        // matches since 0x6 & 0x4 = 0x4, while app 0x2 does not. A device value of 0 matches every
        // app.
        var deviceBitmask = userDevice.LongValue();
        
        foreach (var appConstant in Instance.GetCategory("DEVICE_APPS".AsSpan()).Constants)
        {
            if ((appConstant.LongValue() & deviceBitmask) == deviceBitmask)
            {
                if (appConstant.Metadata != null)
                {
                    var fwRevRegEx = appConstant.Metadata.BaseDisFirmwareRevisionRegex;
                    // An app with no regex matches only an empty firmware revision, and an app
                    // with a regex must match the revision. The first app in category order that
                    // passes wins.
                    if (string.IsNullOrEmpty(fwRevRegEx) && string.IsNullOrEmpty(firmwareRevision) || 
                        (!string.IsNullOrEmpty(fwRevRegEx) && Regex.IsMatch(firmwareRevision, fwRevRegEx)))
                    {
                        return AsDeviceAppInfo(appConstant);
                    }
                }
            }
        }

        return null;
    }


    /// <summary>
    /// A cache miss is followed by a linear scan outside the lock, and only hits are stored, so an
    /// unknown name scans on every call. Two threads missing together both scan and store the same
    /// category.
    /// </summary>
    public Category GetCategory(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException("Category name must NOT be null or empty");
        }

        var nameSpan = name.AsSpan();
        lock (cacheLock)
        {
            if (categoryCacheLookup.TryGetValue(nameSpan, out var category))
            {
                return category;
            }
        }
        
        foreach (var cat in Categories)
        {
            if (name.Equals(cat.Name, StringComparison.OrdinalIgnoreCase))
            {
                lock (cacheLock)
                {
                    categoryCacheLookup[name] = cat;
                }
                return cat;
            }
        }

        return null;
    }
    
    /// <summary>
    /// IsWhiteSpace is true for an empty or all-space span, so "   " throws here, while the string
    /// overload scans and returns null for it.
    /// </summary>
    private Category GetCategory(ReadOnlySpan<char> name)
    {
        if (name.IsWhiteSpace())
        {
            throw new ArgumentException("Category name must NOT be null or empty");
        }
        
        lock (cacheLock)
        {
            if (categoryCacheLookup.TryGetValue(name, out var category))
            {
                return category;
            }
        }
        
        foreach (var cat in Categories)
        {
            if (name.Equals(cat.Name, StringComparison.OrdinalIgnoreCase))
            {
                lock (cacheLock)
                {
                    // Storing through the alternate lookup with a span key creates a string key
                    // for the dictionary.
                    categoryCacheLookup[name] = cat;
                }
                return cat;
            }
        }

        return null;
    }
        

    /// <summary>
    /// Gets a constant based on a category name, and its device constant value
    /// is the bitmask
    /// </summary>
    /// <param name="category">CATEGORY< (not fully qual)/param>
    /// <param name="value"></param>
    /// <returns></returns>
    public Constant GetConstant(string category, long value)
    {
        // A null category converts to an empty span and throws in GetCategory. Lookup by value is
        // a linear scan with no cache, and the first constant with an equal LongValue wins.
        var cat = GetCategory(category.AsSpan());
        if (cat != null)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.LongValue() == value)
                {
                    return constant;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Gets a constant from its name (this accepts full qual CATEGORY.CONSTANT)
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Constant GetConstant(string name)
    {
        // A null name becomes an empty span and is rejected by the overload below.
        return GetConstant(name.AsSpan());
    }
    
    public Constant GetConstant(ReadOnlySpan<char> nameSpan)
    {
        if (nameSpan == ReadOnlySpan<char>.Empty)
        {
            throw new ArgumentException("Constant name must NOT be null or empty");
        }

        lock (cacheLock)
        {
            // The cache is checked before the format check; only dotted names are ever stored, so
            // a hit is always a valid full name.
            if (constantCacheLookup.TryGetValue(nameSpan, out var nameConstant))
            {
                return nameConstant;
            }
        }

        // A name without a category part throws instead of returning null.
        if (!nameSpan.Contains('.'))
        {
            throw new ArgumentException("Expected CATEGORY.CONSTANT");
        }
        
        // The split is at the first dot: "VAR.A.B" gives category "VAR" and constant name "A.B".
        var divIndex = nameSpan.IndexOf('.');

        var cat = GetCategory(nameSpan.Slice(0,divIndex));
        if (cat == null)
        {
            return null;
        }
        
        var justName = nameSpan.Slice(divIndex+1, nameSpan.Length-(divIndex+1));
        
        foreach (var nameConstant2 in cat.Constants)
        {
            if (justName.Equals(nameConstant2.Name,StringComparison.OrdinalIgnoreCase))
            {
                lock (cacheLock)
                {
                    // The cache key is the full text the caller passed; misses are not stored.
                    constantCacheLookup[nameSpan] = nameConstant2;
                }
                return nameConstant2;
            }
        }
        
        return null;
    }


  

    public List<Constant> GetConstantsForSupportFlags(string category, long deviceApp)
    {
        // For deviceApp 4 and "VAR" the key is "4.VAR"; this cache is case-sensitive, so "var" and
        // "VAR" get separate entries even though both resolve to the same category.
        var cacheKey = string.Join('.', [deviceApp, category]);

        lock (cacheLock)
        {
            if (supportedConstantsByDeviceAppCacheLookup.TryGetValue(cacheKey, out var cached))
            {
                // The cached list is returned itself, so every caller shares it and a change made
                // by one caller shows up in later results.
                return cached;
            }
        }
        
        var consts = new List<Constant>();

        var cat = GetCategory(category);
        if (cat == null)
        {
            // An unknown category returns a fresh empty list that is not cached.
            return consts;
        }

        foreach (var constant in cat.Constants)
        {
            var constMask = constant.SupportFlagsLongValue();
            // A constant is kept when its support mask contains every bit of deviceApp: deviceApp
            // 0x2 keeps mask 0x3 and drops mask 0x1. A deviceApp of 0 keeps every constant.
            if ((deviceApp & constMask) == deviceApp)
            {
                consts.Add(constant);
            }
        }
        lock (cacheLock)
        {
            supportedConstantsByDeviceAppCache[cacheKey] = consts;
        }
        return consts;
    }


    /// <summary>
    /// Builds the page as an XDocument: the caller's head elements and styles, a summary table, an
    /// index linking to each category, then one table per category whose optional columns depend on
    /// that category's contents. The result is saved to file.
    /// </summary>
    public void CreateHtml(string file, IEnumerable<XElement> heads)
    {
        var importantCats = new[] { "DEVICE", "DEVICE_APPS", "PERMISSIONS", "APPS", "VAR", "ACTION", "DEVICE_REPORTS" };

        var body = new XElement("body");
        var header = new XDocument(
            new XElement("html", new XElement("head", heads ?? XElement.EmptySequence, DalrerenHtmlStyles.DalrerenStyle), body)
        );

        body.Add(new XElement("h1", "Bionic Constants version " + Version));

        var descTable = new XElement("table");
        body.Add(descTable);

        descTable.Add(new XElement("tr",
            new XElement("th", "Description"), new XElement("td", Description)));
        
        descTable.Add(new XElement("tr",
            new XElement("th", "Magic"), new XElement("td", Magic)));
        
        descTable.Add(new XElement("tr",
            new XElement("th", "MagicValid"), new XElement("td", IsMagicValid()?"Yes":"No")));
        
        descTable.Add(new XElement("tr",
            new XElement("th", "Source"), new XElement("td",ConstantSource==BionicConstantSource.JsonFile?ConstantJson:"Resource")));
        
        // Key categories get an "A" prefix and the rest a "Z" prefix, so "VAR" sorts as "AVAR"
        // ahead of "ZBULKTYPE". Key categories follow alphabetical order, not array order. The
        // query is lazy and runs again in each loop below, giving the same order.
        var sortedCats = Categories.OrderBy(c => importantCats.Contains(c.Name) ? "A" + c.Name : "Z" + c.Name);
        body.Add(new XElement("h2", "Index"));
        var indexTable = new XElement("table");
        body.Add(indexTable);
        indexTable.Add(new XElement("tr",
            new XElement("th", "Name"),
            new XElement("th", "Type"),
            new XElement("th", "Description")));

        foreach (var cat in sortedCats)
        {
            indexTable.Add(new XElement("tr",
                new XElement("td",
                    new XElement("a", new XAttribute("href", "#" + cat.Name), cat.Name)),
                new XElement("td", cat.CategoryType.ToString()),
                new XElement("td", cat.Description)));
        }

        foreach (var cat in sortedCats)
        {
            body.Add(new XElement("h2", cat.Name));
            // This anchor's id is the target of the "#name" links in the index table.
            body.Add(new XElement("a", new XAttribute("id", cat.Name), ""));
            body.Add(new XElement("p", cat.Description));
            var table = new XElement("table");
            body.Add(table);

            var tr = new XElement("tr");
            tr.Add(new XElement("th", "Name"),
                new XElement("td", "Description"));

            // Each optional column is decided once per category, so every row in that category has
            // the same cells in the same order as the header.
            var catHasParam = CatHasParam(cat);
            if (catHasParam)
            {
                tr.Add(new XElement("th", "Parameters"));
            }

            var catHasSupportFlags = CatHasSupportFlags(cat);
            if (catHasSupportFlags)
            {
                tr.Add(new XElement("th", "Device Apps"));
            }

            var catHasAppFlags = CatHasSupportAppFlags(cat);
            if (catHasAppFlags)
            {
                tr.Add(new XElement("th", "Apps"));
            }

            var catHasRoleFlags = CatHasSupportRoleFlags(cat);
            if (catHasRoleFlags)
            {
                tr.Add(new XElement("th", "Permissions"));
            }

            var catHasReportDef = CatHasReportDef(cat);
            if (catHasReportDef)
            {
                tr.Add(new XElement("th", "ReportDef"));
            }

            tr.Add(new XElement("th", "Value"),
                new XElement("th", "LongValue"));

            // Exact, case-sensitive names choose the extra columns; the same test is repeated per
            // row below to add the matching cells.
            if (cat.Name.Equals("VAR"))
            {
                tr.Add(new XElement("th", "Unit"));
                tr.Add(new XElement("th", "RW"));
                tr.Add(new XElement("th", "DataType"));
                tr.Add(new XElement("th", "Min"));
                tr.Add(new XElement("th", "Default"));
                tr.Add(new XElement("th", "Max"));
            }
            else if (cat.Name.Equals("DEVICE"))
            {
                tr.Add(new XElement("th", "Platform"));
                tr.Add(new XElement("th", "Family"));
                tr.Add(new XElement("th", "Serial number regex"));
            }
            else if (cat.Name.Equals("DEVICE_APPS"))
            {
                tr.Add(new XElement("th", "Firmware revision regex"));
                tr.Add(new XElement("th", "Supported vars"));
                tr.Add(new XElement("th", "Supported bulks"));
                tr.Add(new XElement("th", "Supported reboot modes"));
                tr.Add(new XElement("th", "App mode"));
            }

            table.Add(tr);

            foreach (var cnst in cat.Constants)
            {
                var currentRow = new XElement("tr");
                table.Add(currentRow);

                currentRow.Add(new XElement("td", cnst.Name),
                    new XElement("td", cnst.Description));


                if (catHasParam)
                {
                    // "NONE" fills the cell when a constant has no parameters, so the row stays
                    // aligned with the header.
                    string paramJson = "NONE";
                    if (cnst.Parameters != null && cnst.Parameters.Count > 0)
                    {
                        paramJson = JsonSerializer.Serialize(cnst.Parameters, JsonSerializerOptions);
                    }

                    currentRow.Add(new XElement("td", new XElement("pre", paramJson)));
                }

                if (catHasSupportFlags)
                {
                    // Flag text gets spaces around "|" so long combinations wrap in the browser; a
                    // null flag value prints "NONE".
                    currentRow.Add(new XElement("td", cnst.SupportFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                }

                if (catHasAppFlags)
                {
                    currentRow.Add(new XElement("td",
                        cnst.SupportAppFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                }

                if (catHasRoleFlags)
                {
                    currentRow.Add(new XElement("td",
                        cnst.SupportRoleFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                }


                if (catHasReportDef)
                {
                    string reportDef = "NONE";
                    if (cnst.ReportDef != null)
                    {
                        reportDef = JsonSerializer.Serialize(cnst.ReportDef, JsonSerializerOptions);
                    }

                    currentRow.Add(new XElement("td", new XElement("pre", reportDef)));
                }


                // Shows decimal and hex together: 255 gives "255 (0xFF)", and -1 gives "-1
                // (0xFFFFFFFFFFFFFFFF)" because a negative long prints as two's complement hex.
                var longVal = cnst.LongValue();
                currentRow.Add(
                    new XElement("td", GetConstValue(cnst)),
                    new XElement("td", longVal + " (0x" + longVal.ToString("X") + ")"));

                if (cat.Name.Equals("VAR"))
                {
                    // When no variable type exists for the id, a warning is logged and the row
                    // gets none of the six VAR cells.
                    var varType = VariableTypes.ById(cnst.LongValue());

                    if (varType != null)
                    {
                        var rw = varType.IsReadable ? "R" : "";
                        rw += varType.IsWriteable ? "W" : "";
                        currentRow.Add(new XElement("td", varType?.Unit ?? "N/A"),
                            new XElement("td", rw),
                            new XElement("td", varType.DataTypeAsText()),
                            new XElement("td", varType.MinValue),
                            new XElement("td", varType.DefaultValue),
                            new XElement("td", varType.MaxValue));
                    }
                    else
                    {
                        logger.LogWarning("Unable to find variable type for " + cnst.Name);
                    }
                }
                else if (cat.Name.Equals("DEVICE"))
                {
                    // Device details go into extra rows appended to the table after this row, not
                    // into this row's own cells.
                    AddDeviceInfo(table, cnst, currentRow);
                }
                else if (cat.Name.Equals("DEVICE_APPS"))
                {
                    AddDeviceAppInfo(cnst, currentRow);
                }
            }
        }

        // FileMode.Create replaces any existing file; the writer is disposed when the method
        // returns, after Save has written the document.
        using var htmlSw = new StreamWriter(new FileStream(file, FileMode.Create));
        header.Save(htmlSw);
    }

    /// <summary>
    /// With no platforms the current row gets three "N/A" cells. Otherwise the current row gets no
    /// device cells and each serial pattern gets its own new row: four blank cells to pad the
    /// leading columns, then platform, family and pattern.
    /// </summary>
    private static void AddDeviceInfo(XElement table, Constant cnst, XElement currentRow)
    {
        var platforms = cnst.Metadata?.Platforms;

        if (platforms == null || platforms.Count() == 0)
        {
            currentRow.Add(
                new XElement("td", "N/A"),
                new XElement("td", "N/A"),
                new XElement("td", "N/A"));
            return;
        }

        foreach (var platform in platforms)
        {
            foreach (var family in platform.Families)
            {
                foreach (var sn in family.SerialNumbers)
                {
                    var newRow = new XElement("tr");
                    table.Add(newRow);

                    newRow.Add(new XElement("td", ""));
                    newRow.Add(new XElement("td", ""));
                    newRow.Add(new XElement("td", ""));
                    newRow.Add(new XElement("td", ""));
                    newRow.Add(new XElement("td", platform.Name));
                    newRow.Add(new XElement("td", family.Name));
                    newRow.Add(new XElement("td", sn));
                }
            }
        }
    }

    private static void AddDeviceAppInfo(Constant cnst, XElement currentRow)
    {
        // Adds four metadata fields as text in this fixed order after the Value and LongValue
        // cells.
        currentRow.Add(new XElement("td", cnst.Metadata.BaseDisFirmwareRevisionRegex));
        currentRow.Add(new XElement("td", cnst.Metadata.SupportedBulks));
        currentRow.Add(new XElement("td", cnst.Metadata.SupportedRebootAppModes));
        currentRow.Add(new XElement("td", cnst.Metadata.DeviceAppMode));
    }

    /// <summary>
    /// True when any constant in the category has at least one parameter; an empty or null constant
    /// list gives false.
    /// </summary>
    private static bool CatHasParam(Category cat)
    {
        if (cat.Constants != null && cat.Constants.Count > 0)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.Parameters != null && constant.Parameters.Count > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// True when any constant carries a report definition, which adds the ReportDef column.
    /// </summary>
    private static bool CatHasReportDef(Category cat)
    {
        if (cat.Constants != null && cat.Constants.Count > 0)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.ReportDef != null)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A flag value counts only when it is present and its long value is above zero, so a zero or
    /// negative mask adds no column.
    /// </summary>
    private static bool CatHasSupportFlags(Category cat)
    {
        if (cat.Constants != null && cat.Constants.Count > 0)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.SupportFlags != null && constant.SupportFlagsLongValue() > 0L)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static bool CatHasSupportRoleFlags(Category cat)
    {
        if (cat.Constants != null && cat.Constants.Count > 0)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.SupportRoleFlags != null && constant.SupportRoleFlagsLongValue() > 0L)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static bool CatHasSupportAppFlags(Category cat)
    {
        if (cat.Constants != null && cat.Constants.Count > 0)
        {
            foreach (var constant in cat.Constants)
            {
                if (constant.SupportAppFlags != null && constant.SupportAppFlagsLongValue() > 0L)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Prefers the value text with spaced operators, so "A|B+C" becomes "A | B + C"; otherwise
    /// bytes print as "[1, 2, 3]", an empty byte array as "[]", and with neither it returns
    /// "DUNNO!".
    /// </summary>
    private static string GetConstValue(Constant c)
    {
        if (c.Value != null)
        {
            return c.Value.ToString().Replace("|"," | ").Replace("+", " + ");
        }

        if (c.ValueBytes != null)
        {
            var bytes = "[";
            var delim = "";
            foreach (var b in c.ValueBytes)
            {
                bytes += delim + b;
                delim = ", ";
            }

            bytes += "]";
            return  bytes;
        }

        return "DUNNO!";
    }

    public uint[] SupportedBulkUploadTypes(string appName)
    {
        // The app is looked up on the shared Instance while the bulk types come from this object.
        // An unknown app gives a mask of UInt32.MaxValue, which admits every type whose value fits
        // in 32 bits.
        var app = Instance.GetConstant("DEVICE_APPS." + appName);
        var mask = app?.SupportBulksLongValue() ?? UInt32.MaxValue;

        var consts = new List<uint>();

        foreach (var constant in this.GetCategory("BULKTYPE").Constants)
        {
            var constMask = constant.LongValue();
            // A type is kept when all its bits are in the mask: mask 0x5 keeps 0x1, 0x4 and 0x5
            // but not 0x2, and a type with value 0 is always kept.
            if ((mask & constMask) == constMask)
            {
                consts.Add((uint)constMask);
            }
        }

        return consts.ToArray();
    }

    public uint[] SupportedRebootTypes(string appName)
    {
        var app = GetConstant("DEVICE_APPS." + appName);
        // Same rule as SupportedBulkUploadTypes, using the app's reboot-mode mask over
        // DEVICE_APP_MODE; an unknown app admits every mode whose value fits in 32 bits.
        var mask = app?.SupportedRebootModesLongValue() ?? UInt32.MaxValue;

        var consts = new List<uint>();

        foreach (var constant in this.GetCategory("DEVICE_APP_MODE").Constants)
        {
            var constMask = constant.LongValue();
            if ((mask & constMask) == constMask)
            {
                consts.Add((uint)constMask);
            }
        }

        return consts.ToArray();
    }

    /// <summary>
    /// Role and app default to 0xFF. With an app name, a report is skipped unless its support flag
    /// text contains that name or the app's report mask is uint.MaxValue. The name test is a
    /// substring match, so "APP" also accepts flag text naming "APP1". An unknown app gives mask 0,
    /// leaving only the name test.
    /// </summary>
    public Dictionary<string, Report> SupportedReports(string deviceAppName, byte role = 0xFF, byte app = 0xff)
    {
        var ret = new Dictionary<string, Report>();

        var appInfo = GetDeviceAppInfo(deviceAppName);
        var appActions = appInfo?.SupportedReports ?? 0U;
        foreach (var report in GetCategory("DEVICE_REPORTS").Constants)
        {
            if (!string.IsNullOrEmpty(deviceAppName))
            {
                if (!(report.SupportFlags?.ToString().Contains(deviceAppName) ?? false))
                {
                    if (appActions != uint.MaxValue)
                    {
                        continue;
                    }
                }
            }

            if (report.SupportsApp(app) && report.SupportsRole(role))
            {
                var theReport = Report.ReportFromId(report.LongValue());
                if (theReport != null)
                {
                    // Dictionary.Add throws if two constants resolve to reports with the same
                    // Name.
                    ret.Add(theReport.Name, theReport);
                }
                else
                {
                    logger.LogTrace("Attemting to support NULL report {name} ", report.Name);
                }
            }
        }

        return ret;
    }

    public static List<Constant> SupportedRebootModes(string deviceAppName)
    {
        var appInfo = GetDeviceAppInfo(deviceAppName);
        // An unknown app gives mask 0, so only reboot modes whose value is 0 are returned.
        return Instance.GetConstantsFromCategoryWithMask("DEVICE_APP_MODE", appInfo?.SupportedRebootModes ?? 0U);
    }

    /// <summary>
    /// Uses the same name-or-full-mask filter as SupportedReports, but with the app's action mask
    /// over the ACTION category. Results are keyed by the constant's short name, and each action is
    /// resolved from its full "CATEGORY.NAME".
    /// </summary>
    public Dictionary<string, Models.Actions.Action> SupportedActions(string deviceAppName, byte userRole, byte app)
    {
        var ret = new Dictionary<string, Models.Actions.Action>();

        var appInfo = GetDeviceAppInfo(deviceAppName);
        var appActions = appInfo?.SupportedActions ?? 0U;
        foreach (var action in GetCategory("ACTION").Constants)
        {
            if (!string.IsNullOrEmpty(deviceAppName))
            {
                if (!(action.SupportFlags?.ToString().Contains(deviceAppName) ?? false))
                {
                    if (appActions != uint.MaxValue)
                    {
                        continue;
                    }
                }
            }

            if (action.SupportsApp(app) && action.SupportsRole(userRole))
            {
                var theAction = Models.Actions.Action.ActionFromConstantName(action.FullName);
                if (theAction != null)
                {
                    ret.Add(action.Name, theAction);
                }
                else
                {
                    logger.LogWarning("Attemting to support NULL action {name}", action.Name);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Uses the same name-or-full-mask filter, but with the app's variable mask over the VAR
    /// category. Results are keyed by constant name, and each value is resolved by the constant's
    /// numeric id.
    /// </summary>
    public Dictionary<string, VariableType> SupportedVariables(string deviceAppName, byte userRole, byte app)
    {
        var ret = new Dictionary<string, VariableType>();

        var appInfo = GetDeviceAppInfo(deviceAppName);
        var appVars = appInfo?.SupportedVariables ?? 0U;

        foreach (var @var in GetCategory("VAR").Constants)
        {
            if (!string.IsNullOrEmpty(deviceAppName))
            {
                if (!(@var.SupportFlags?.ToString().Contains(deviceAppName) ?? false))
                {
                    if (appVars != uint.MaxValue)
                    {
                        continue;
                    }
                }
            }

            if (@var.SupportsApp(app) && @var.SupportsRole(userRole))
            {
                var theVar = VariableTypes.ById(@var.LongValue());
                if (theVar != null)
                {
                    ret.Add(@var.Name, theVar);
                }
                else
                {
                    logger.LogWarning("Attemting to support NULL varible {name}", @var.Name);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the constants whose every bit lies inside mask: mask 0x6 keeps 0x2, 0x4 and 0x6 but
    /// not 0x1. Constants with value 0 always pass, and a mask of 0 keeps only those.
    /// </summary>
    public List<Constant> GetConstantsFromCategoryWithMask(string catName, long mask)
    {
        var consts = new List<Constant>();
        foreach (var cnst in GetCategory(catName).Constants)
        {
            if ((mask & cnst.LongValue()) == cnst.LongValue())
            {
                consts.Add(cnst);
            }
        }

        return consts;
    }
}
