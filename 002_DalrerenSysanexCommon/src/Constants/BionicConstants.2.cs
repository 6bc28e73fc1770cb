/*
 * Loads a hierarchical table of named constants (categories holding constants) from an embedded
 * JSON resource, a JSON file or a UTF-8 byte array, and answers lookups against it: constants by
 * name or value, device and device-app descriptions matched by serial-number or firmware regexes,
 * and the reports, actions, variables, bulk types and reboot modes that a device app supports by
 * bit mask. ConfigureInstance picks the source, and the first access of Instance builds the object
 * once under a lock. Lookups by name go through per-object caches guarded by one lock. A checksum
 * stored in the JSON is compared with one computed from the loaded data, and CreateHtml writes the
 * whole table out as an HTML page.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Action = Dalreren.Sysanex.Common.Models.Actions.Action;

namespace Dalreren.Sysanex.Common.Constants
{
    /// <summary>
    /// Parameterless construction, deserialization through FromJson, and the shared Instance all go
    /// through this class; FromJson is the only path shown that links parents and builds Common.
    /// </summary>
    public class BionicConstants
    {
        /// <summary>
        /// Created in the constructor from Manager.Instance.LoggerFactory, so that factory must be
        /// available before any object of this class is built, including by the JSON deserializer.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<BionicConstants> logger;
        /// <summary>
        /// Manifest resource name that FromResource reads from the assembly returned by GetMyAss.
        /// </summary>
        private const String asset_name = "Dalreren.Sysanex.Common.Constants.Assets.sysanex.json";

        /// <summary>
        /// Guards only the first build of the shared instance in GetInstance; the lookup caches use
        /// cacheLock instead.
        /// </summary>
        private static readonly Lock syncRoot = new();

        /// <summary>
        /// Static settings written by ConfigureInstance and read by GetInstance on the next build;
        /// CreateHtml also prints the source.
        /// </summary>
        public static BionicConstantSource ConstantSource { get; private set; } = BionicConstantSource.Resource;
        public static String ConstantJson { get; private set; } = null;
        public static byte[] ConstantBytes { get; private set; } = null;


        /// <summary>
        /// Null until the first access of Instance, and again after each ConfigureInstance call.
        /// </summary>
        private static BionicConstants instance;
        public String Description { get; set; }

        public Int64 Version { get; set; }
        public String Magic { get; set; }

        public CategoryList Categories { get; set; }

        /// <summary>
        /// CamelCase names map JSON keys to these properties, and comments in the JSON are skipped;
        /// indentation matters only for the parameter and report text that CreateHtml serializes.
        /// </summary>
        private static JsonSerializerOptions JsonSerializerOptions { get; } = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            ReadCommentHandling = JsonCommentHandling.Skip,
            WriteIndented = true,
        };

        /// <summary>
        /// Sets where the next build reads from and throws away the current shared object, so the
        /// next access of Instance loads from the new source; objects that callers already hold are
        /// not changed. A Resource source with a file name, or a JsonFile source with no file name,
        /// throws ArgumentException. For ByteArray the byte array is not checked here, so a null
        /// array fails only when Instance is next built.
        /// </summary>
        public static void ConfigureInstance(BionicConstantSource source, String jsonFile = null, byte[] jsonBytes = null)
        {
            if (source == BionicConstantSource.Resource && jsonFile != null)
            {
                throw new ArgumentException("Cannot specify resource and json file");
            }

            if ((source == BionicConstantSource.JsonFile) && jsonFile == null)
            {
                throw new ArgumentException("Cannot specify json file source and null json file");
            }

            ConstantSource = source;
            ConstantJson = jsonFile;
            ConstantBytes = jsonBytes;

            // Clearing the field here is what makes the new source take effect; without it
            // Instance would keep returning the object built from the old source.
            instance = null;
        }

        public static BionicConstants Instance
        {
            // Fast path without the lock once the object exists; only the first access after
            // startup or after ConfigureInstance goes into GetInstance.
            get => instance ?? GetInstance();
        }

        /// <summary>
        /// Double-checked build: the outer null test avoids the lock once built, and the inner test
        /// stops a second thread that was waiting on the lock from building again. If FromResource
        /// returns null because the resource is missing, the field stays null and every later
        /// access retries the load.
        /// </summary>
        private static BionicConstants GetInstance()
        {
            if (instance == null)
            {
                using (syncRoot.EnterScope())
                {
                    if (instance == null)
                    {
                        // The field is assigned before VariableTypes.RefreshFromConstants runs, so
                        // any read of Instance made during that refresh gets this new object from
                        // the fast path instead of starting another build.
                        instance = ConstantSource switch
                        {
                            BionicConstantSource.JsonFile => FromJsonFile(ConstantJson),
                            BionicConstantSource.ByteArray => FromByteArray(ConstantBytes),
                            _ => FromResource(),
                        };

                        // update variable types
                        VariableTypes.RefreshFromConstants();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Not read from JSON; it is set only by PostInit, and stays null when CommonConstants
        /// cannot be built, which IsValid then reports.
        /// </summary>
        [JsonIgnore]
        public CommonConstants Common { get; private set; }

        #region Caching
        /// <summary>
        /// Per-object caches, so rebuilding Instance starts with them empty. The category and
        /// constant caches ignore case; the device-app cache uses the default comparer and so is
        /// case-sensitive.
        /// </summary>
        private readonly Dictionary<String, Category> categoryCache = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<String, Constant> constantCache = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<Constant>> supportedConstantsByDeviceAppCache = new();

        /// <summary>
        /// Alternate lookups let callers query and fill these dictionaries with character spans; a
        /// lookup does not have to create a string key first.
        /// </summary>
        private readonly Dictionary<string, Constant>.AlternateLookup<ReadOnlySpan<char>> constantCacheLookup;
        private readonly Dictionary<string, Category>.AlternateLookup<ReadOnlySpan<char>> categoryCacheLookup;
        private readonly Dictionary<string, List<Constant>>.AlternateLookup<ReadOnlySpan<char>> supportedConstantsByDeviceAppCacheLookup;
        /// <summary>
        /// Protects all three caches; every read and write of them in this class happens inside
        /// this lock.
        /// </summary>
        private readonly Lock cacheLock = new();
        #endregion

        /// <summary>
        /// Runs both for direct construction and during deserialization. The alternate lookups are
        /// taken here because they are bound to the dictionaries created by the field initializers
        /// above.
        /// </summary>
        public BionicConstants()
        {
            this.logger = Manager.Instance.LoggerFactory.CreateLogger<BionicConstants>();
            this.Categories = new CategoryList(this);

            constantCacheLookup = constantCache.GetAlternateLookup<ReadOnlySpan<char>>();
            categoryCacheLookup = categoryCache.GetAlternateLookup<ReadOnlySpan<char>>();
            supportedConstantsByDeviceAppCacheLookup = supportedConstantsByDeviceAppCache.GetAlternateLookup<ReadOnlySpan<char>>();
        }

        /// <summary>
        /// Must run after parent links are set, as FromJson does. A failure while building Common
        /// is logged and swallowed; the checksum is then not cached here and is instead computed on
        /// the first call of CalculateMagic.
        /// </summary>
        private void PostInit()
        {
            try
            {
                Common = new CommonConstants(this);
                this.CalculateMagic();
            }
            catch (Exception e)
            {
                this.logger.LogError(e, "Unable to init Common constants.  This is never good");
            }
        }


        /// <summary>
        /// Combines the Description checksum, the Version and every category's hash in order with
        /// the 17/23 scheme, letting overflow wrap. With no categories the result is ((17*23 + crc)
        /// * 23 + version) * 23. Version is cast to int, so only its low 32 bits count. Reordering
        /// categories changes the result, and a null category adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Description);
                hash = (hash * 23) + (int)this.Version;

                if (this.Categories == null)
                {
                    hash *= 23;
                }
                else
                {
                    foreach (Category category in this.Categories)
                    {
                        hash = (hash * 23) + (category != null ? category.GetHashCode() : 0);
                    }
                }

                return hash;
            }
        }


        /// <summary>
        /// Returns null when the assembly has no resource of that name; otherwise the JSON text
        /// goes through FromJson, so parents and Common are set up the same way as for the other
        /// sources.
        /// </summary>
        public static BionicConstants FromResource()
        {
            Assembly myAss = GetMyAss();

            using (Stream resourceStream = myAss.GetManifestResourceStream(asset_name))
            {
                if (resourceStream == null)
                {
                    return null;
                }

                using (var reader = new StreamReader(resourceStream))
                {
                    string json = reader.ReadToEnd();
                    return FromJson(json);
                }
            }
        }

        /// <summary>
        /// The assembly-qualified type name has the form "Type, AssemblyName, Version=..., ...", so
        /// the second comma-separated part is the assembly name, which is then loaded.
        /// </summary>
        private static Assembly GetMyAss()
        {
            return Assembly.Load(new AssemblyName(typeof(BionicConstants).AssemblyQualifiedName.Split(',')[1]));
        }

        /// <summary>
        /// Reads the whole file as text; a missing file throws from File.ReadAllText.
        /// </summary>
        public static BionicConstants FromJsonFile(String jsonFile)
        {
            return FromJson(File.ReadAllText(jsonFile));
        }
        /// <summary>
        /// The bytes must hold UTF-8 JSON text.
        /// </summary>
        public static BionicConstants FromByteArray(byte[] bytes)
        {
            return FromJson(Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// After deserializing, sets the Parent of every category to this object and the Parent of
        /// every constant to its category; PostInit then needs those links. Any exception is
        /// rethrown unchanged.
        /// </summary>
        public static BionicConstants FromJson(String json)
        {
            try
            {
                BionicConstants bc = JsonSerializer.Deserialize<BionicConstants>(json, JsonSerializerOptions);

                foreach (Category category in bc.Categories)
                {
                    category.Parent = bc;

                    foreach (Constant constant in category.Constants)
                    {
                        constant.Parent = category;
                    }
                }
                bc.PostInit();
                return bc;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Computed once per object and cached, so it reflects Description, Version and Categories
        /// as they were at the first call, which is normally in PostInit. Later edits to those
        /// properties do not change it. The fixed text is joined with the decimal hash, run through
        /// CRC32 and printed as uppercase hex without leading zeros.
        /// </summary>
        private String CalculateMagic()
        {
            if (this.calculatedMagic == null)
            {
                String correctMagic = "there once was a man named tucker" + this.GetHashCode();
                this.calculatedMagic = CRC32Utils.CRC32(correctMagic).ToString("X");
            }
            return this.calculatedMagic;
        }
        private String calculatedMagic = null;
        /// <summary>
        /// Writes the cached checksum into Magic, which is the stored value that IsMagicValid
        /// compares against.
        /// </summary>
        public void UpdateMagic()
        {
            this.Magic = this.CalculateMagic();
        }

        /// <summary>
        /// Empty or missing Magic is always invalid; otherwise the stored text must equal the
        /// computed hex exactly, with case counting.
        /// </summary>
        public Boolean IsMagicValid()
        {

            return !String.IsNullOrEmpty(this.Magic) && this.CalculateMagic().Equals(this.Magic);
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so all problems are passed to
        /// errorLogger in one call. Versions from 300 to 2000 inclusive pass. Categories must not
        /// be null, since its own IsValid is always called.
        /// </summary>
        public Boolean IsValid(Action<String> errorLogger)
        {
            bool bionicValid = true;

            if (this.Common == null)
            {
                errorLogger("Common is null that means there are some missing constants!");
                bionicValid = false;
            }

            if (!this.IsMagicValid())
            {
                errorLogger("Magic number is NOT valid!  Expected " + this.Magic + ", got " + this.CalculateMagic());
                bionicValid = false;
            }

            if (this.Version < 300L || this.Version > 2000L)
            {
                errorLogger("Expected Version to be greater than 300 and less than 2000");
                bionicValid = false;
            }

            if (!this.Categories.IsValid(errorLogger))
            {
                bionicValid = false;
            }
            return bionicValid;
        }

        /// <summary>
        /// Static, so it always searches the shared Instance, not a particular object. It returns
        /// the name of the first DEVICE constant, in category order, that has any serial-number
        /// pattern matching the serial. Patterns are not anchored unless the pattern text is. The
        /// DEVICE category must exist, because the result of GetCategory is used without a null
        /// check.
        /// </summary>
        public static String GetDeviceFromSerial(String serial)
        {
            foreach (Constant constant in Instance.GetCategory("DEVICE").Constants)
            {
                if (constant.Metadata?.Platforms != null)
                {
                    foreach (var platform in constant.Metadata?.Platforms)
                    {
                        foreach (var family in platform.Families)
                        {
                            foreach (var serialNumber in family.SerialNumbers)
                            {
                                if (Regex.IsMatch(serial, serialNumber))
                                {
                                    return constant.Name;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The device name comes from the shared Instance, while the constant is looked up in this
        /// object. When no pattern matches, the name is null, the lookup becomes "DEVICE." with an
        /// empty constant part, no constant matches it, and the method returns null.
        /// </summary>
        public DeviceInfo GetDeviceInfo(String serialNumber)
        {
            String jsonName = GetDeviceFromSerial(serialNumber);
            Constant constant = this.GetConstant("DEVICE." + jsonName);

            if (constant == null)
            {
                return null;
            }
            return DeviceInfoFromConstant(constant, serialNumber);
        }

        /// <summary>
        /// With no device name, every DEVICE constant is tried in order and the first one whose
        /// patterns match the serial wins. With a name, only that constant's patterns are tried. An
        /// unknown name returns null.
        /// </summary>
        public DeviceInfo GetDeviceInfo(String deviceJsonName, ReadOnlySpan<Char> serialNumber)
        {
            // force it!??!?
            if (String.IsNullOrEmpty(deviceJsonName))
            {
                // Search thru em all
                foreach (var constant in this.GetCategory("DEVICE").Constants)
                {
                    var info = DeviceInfoFromConstant(constant, serialNumber);
                    if (info != null)
                    {
                        return info;
                    }
                }
                return null;
            }
            Constant jsonConstant = this.GetConstant("DEVICE." + deviceJsonName);
            if (jsonConstant == null)
            {
                return null;
            }
            return DeviceInfoFromConstant(jsonConstant, serialNumber);

        }

        /// <summary>
        /// Walks platforms, then families, then serial patterns, and builds a DeviceInfo from the
        /// first pattern that matches. The result records which platform and family matched and the
        /// constant's numeric value. A constant without metadata yields null.
        /// </summary>
        private static DeviceInfo DeviceInfoFromConstant(Constant cnst, ReadOnlySpan<Char> serialNumber)
        {
            if (cnst.Metadata == null)
            {
                return null;
            }

            foreach (var platform in cnst.Metadata.Platforms)
            {
                foreach (var family in platform.Families)
                {
                    foreach (var serialNumberRegex in family.SerialNumbers)
                    {
                        if (Regex.IsMatch(serialNumber, serialNumberRegex, RegexOptions.Compiled))
                        {
                            return new DeviceInfo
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
        /// Each access of this property creates a new delegate. DeviceAppModeName is the text after
        /// the first dot of DeviceAppMode: "A.B" gives "B". A mode with no dot throws
        /// IndexOutOfRangeException. Metadata must be non-null. The support masks are narrowed to
        /// 32 bits.
        /// </summary>
        private static Func<Constant, DeviceAppInfo> AsDeviceAppInfo => (appConstant) =>
        {
            return new DeviceAppInfo
            {
                DeviceAppModeName = appConstant.Metadata.DeviceAppMode.Split('.')[1],
                DeviceAppMode = (UInt32)appConstant.DeviceAppModeLongValue(),
                SupportedBulks = (UInt32)appConstant.SupportBulksLongValue(),
                SupportedRebootModes = (UInt32)appConstant.SupportedRebootModesLongValue(),
                SupportedActions = (UInt32)appConstant.SupportedActionsLongValue(),
                SupportedReports = (UInt32)appConstant.SupportedReportsLongValue(),
                SupportedVariables = (UInt32)appConstant.SupportedVariablesLongValue(),
                FirmwareRevisionRegex = appConstant.Metadata.BaseDisFirmwareRevisionRegex,
                Name = appConstant.Name,
                Value = appConstant.LongValue()
            };
        };

        /// <summary>
        /// Matches the name exactly and with case counting, unlike GetConstant, which ignores case.
        /// A matching constant without metadata is skipped and the search goes on to later entries.
        /// </summary>
        public static DeviceAppInfo GetDeviceAppInfo(String deviceAppName)
        {
            foreach (Constant constant in Instance.GetCategory("DEVICE_APPS").Constants)
            {
                if (constant.Name.Equals(deviceAppName))
                {
                    if (constant.Metadata != null)
                    {
                        return AsDeviceAppInfo(constant);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the first DEVICE_APPS entry whose value holds every bit of the device's value and
        /// whose firmware rule accepts the revision. For example, device 0x4 and app 0x6 pass,
        /// since 0x6 &amp; 0x4 == 0x4, while app 0x2 does not. A device value of 0 lets every app
        /// through the mask test. A null revision or unknown device returns null.
        /// </summary>
        public static DeviceAppInfo GetDeviceAppInfo(String deviceConstantName, String firmwareRevision)
        {
            if (firmwareRevision == null)
            {
                return null;
            }

            // get Device constant.
            // get Device.Value & mask!
            Constant deviceConstant = Instance.GetConstant("DEVICE." + deviceConstantName);

            if (deviceConstant == null)
            {
                return null;
            }

            Int64 devMask = deviceConstant.LongValue();
            foreach (Constant deviceAppConstant in Instance.GetCategory("DEVICE_APPS").Constants)
            {
                // is device supported??
                if (((deviceAppConstant.LongValue() & devMask) == devMask) && (deviceAppConstant.Metadata != null))
                {
                    // look at firmware!
                    String fwPattern = deviceAppConstant.Metadata.BaseDisFirmwareRevisionRegex;

                    // An app with no firmware pattern matches only an empty revision; when the
                    // revision is non-empty, such an app is skipped and the search continues.
                    if (System.String.IsNullOrEmpty(fwPattern) && System.String.IsNullOrEmpty(firmwareRevision))
                    {
                        return AsDeviceAppInfo(deviceAppConstant);
                    }
                    else if (!System.String.IsNullOrEmpty(fwPattern))
                    {
                        if (Regex.IsMatch(firmwareRevision, fwPattern))
                        {
                            return AsDeviceAppInfo(deviceAppConstant);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The cache is keyed by the name as asked for, but its comparer ignores case, so "device"
        /// and "DEVICE" share one entry. Misses are not cached, so an unknown name rescans all
        /// categories on every call. The scan runs inside the lock, so concurrent lookups wait for
        /// it. A whitespace-only name is accepted here.
        /// </summary>
        public Category GetCategory(String name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Category name must NOT be null or empty");
            }

            using (this.cacheLock.EnterScope())
            {
                if (this.categoryCacheLookup.TryGetValue(name, out Category cached))
                {
                    return cached;
                }

                foreach (Category category in this.Categories)
                {
                    if (name.Equals(category.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        categoryCacheLookup[name] = category;
                        return category;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Span version used by the constant lookups. An empty or whitespace-only span is rejected.
        /// Storing through the alternate lookup creates a string key from the span only when a new
        /// entry is added.
        /// </summary>
        private Category GetCategory(ReadOnlySpan<Char> name)
        {
            if (name.IsWhiteSpace())
            {
                throw new ArgumentException("Category name must NOT be null or empty");
            }

            using (this.cacheLock.EnterScope())
            {
                if (this.categoryCacheLookup.TryGetValue(name, out var cached))
                {
                    return cached;
                }

                foreach (Category category in this.Categories)
                {
                    if (name.Equals(category.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        categoryCacheLookup[name] = category;
                        return category;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Not cached: it scans the category on each call and returns the first constant with that
        /// numeric value, so a duplicate value returns the earlier constant. A null category name
        /// becomes an empty span and throws ArgumentException from GetCategory.
        /// </summary>
        public Constant GetConstant(String category, Int64 value)
        {
            ReadOnlySpan<Char> spanCat = category.AsSpan();
            Category cat = this.GetCategory(spanCat);
            if (cat != null)
            {
                // loop thru to find value!
                foreach (Constant constant in cat.Constants)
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
        /// A null name becomes an empty span, which the span overload rejects.
        /// </summary>
        public Constant GetConstant(String name)
        {
            return this.GetConstant(name.AsSpan());
        }

        /// <summary>
        /// Expects "CATEGORY.CONSTANT" and splits at the first dot: "DEVICE.ABC" looks up category
        /// "DEVICE" and constant "ABC", while "A.B.C" looks up constant "B.C" in category "A".
        /// Names compare without case. An empty name always ends in ArgumentException, either at
        /// the first check or at the dot check.
        /// </summary>
        public Constant GetConstant(ReadOnlySpan<Char> nameSpan)
        {
            if (nameSpan == ReadOnlySpan<Char>.Empty)
            {
                throw new ArgumentException("Constant name must NOT be null or empty");
            }

            // The lock is released between the cache check and the category scan, so two threads
            // may both scan and both store; the indexer overwrites, so a repeated store does not
            // throw.
            using (this.cacheLock.EnterScope())
            {
                if (this.constantCacheLookup.TryGetValue(nameSpan, out Constant cached))
                {
                    return cached;
                }
            }

            if (!nameSpan.Contains('.'))
            {
                throw new ArgumentException("Expected CATEGORY.CONSTANT");
            }

            var catIndex = nameSpan.IndexOf('.');
            Category cnstCategory = this.GetCategory(nameSpan.Slice(0, catIndex));

            if (cnstCategory != null)
            {
                var rs = nameSpan.Slice(catIndex + 1, nameSpan.Length - (catIndex + 1));

                foreach (Constant constant in cnstCategory.Constants)
                {
                    // Did we find it!???!?!?!
                    if (rs.Equals(constant.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        using (this.cacheLock.EnterScope())
                        {
                            // Stored under the text after the dot, the rs slice, not under the
                            // full name that was passed in.
                            constantCacheLookup[rs] = constant;
                        }
                        return constant;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the constants of a category whose support flags hold every bit of deviceApp.
        /// With deviceApp 0x5, flags 0x7 pass and 0x4 do not; with deviceApp 0 every constant
        /// passes. Results are cached under a key such as "5.VAR" for deviceApp 5 and "VAR", with
        /// case counting. An unknown category returns a new empty list that is not cached.
        /// </summary>
        public List<Constant> GetConstantsForSupportFlags(String category, Int64 deviceApp)
        {
            var combo = $"{deviceApp}.{category}";

            using (this.cacheLock.EnterScope())
            {
                if (this.supportedConstantsByDeviceAppCache.TryGetValue(combo, out var cnstsList))
                {
                    return cnstsList;
                }
            }

            // The list built here is the object stored in the cache and returned on later calls,
            // so a caller that changes it changes later results for the same key.
            var retList = new List<Constant>();
            Category catObject = this.GetCategory(category);

            if (catObject == null)
            {
                return retList;
            }

            foreach (var constant in catObject.Constants)
            {
                Int64 flags = constant.SupportFlagsLongValue();
                if ((deviceApp & flags) == deviceApp)
                {
                    retList.Add(constant);
                }
            }

            using (this.cacheLock.EnterScope())
            {
                this.supportedConstantsByDeviceAppCache[combo] = retList;
            }

            return retList;
        }

        /// <summary>
        /// Builds the page in memory with XDocument and writes it at the end, creating or
        /// overwriting the file. The page has a summary table, a linked index of categories, and
        /// one table per category. Each table's optional columns appear only when at least one
        /// constant in that category has that data, so every row in a table has the same columns.
        /// </summary>
        public void CreateHtml(String file, IEnumerable<XElement> heads)
        {
            string[] importantCats = ["DEVICE", "DEVICE_APPS"];

            XElement body = new ("body");
            var xdoc = new XDocument(
                        new XElement("html",
                            new XElement("head", heads ?? XElement.EmptySequence, DalrerenHtmlStyles.DalrerenStyle),
                            body));

            // h1
            body.Add(new XElement("h1", "Bionic Constants version " + this.Version));

            // table summary
            var baseTable = new XElement("table");
            body.Add(baseTable);


            baseTable.Add(new XElement("tr", [new XElement("th", "Description"), new XElement("td", this.Description)]));
            baseTable.Add(new XElement("tr", [new XElement("th", "Magic"), new XElement("td", this.Magic)]));
            baseTable.Add(new XElement("tr", [new XElement("th", "MagicValid"), new XElement("td", this.IsMagicValid() ? "Yes" : "No")]));
            baseTable.Add(new XElement("tr", [new XElement("th", "Source"), new XElement("td",
                BionicConstants.ConstantSource switch
                {
                    BionicConstantSource.JsonFile => BionicConstants.ConstantJson,
                    BionicConstantSource.ByteArray => "Database document",
                    _ => "Resource",
                })]));

            // Prefixing "A" to DEVICE and DEVICE_APPS and "Z" to the rest puts those two first.
            // For example, "ADEVICE" sorts before "ZVAR". Within each group, categories are in
            // name order.
            var myCategories = Categories.OrderBy(c => importantCats.Contains(c.Name) ? "A" + c.Name : "Z" + c.Name);
            // categories index
            body.Add(new XElement("h2", "Index"));
            var indexTable = new XElement("table");
            body.Add(indexTable);

            indexTable.Add(new XElement("tr", [new XElement("th", "Name"), new XElement("th", "Type"), new XElement("th", "Description")]));
            foreach (var c in myCategories)
            {
                indexTable.Add(new XElement("tr", [new XElement("td", new XElement("a", new XAttribute("href", "#" + c.Name), c.Name)), new XElement("td", c.CategoryType.ToString()), new XElement("td", c.Description)]));
            }

            // each category index
            foreach (Category cat in myCategories)
            {
                body.Add(new XElement("h2", cat.Name));
                // Empty anchor carrying the category name as id, which is what the index links
                // point to with "#" plus the name.
                body.Add(new XElement("a", new XAttribute("id", cat.Name), ""));
                body.Add(new XElement("p", cat.Description));
               

                var catTable = new XElement("table");
                body.Add(catTable);

                // header row
                var headerRow = new XElement("tr");
                headerRow.Add([new XElement("th", "Name"), new XElement("td", "Description")]);
                var hasParams = CatHasParam(cat);
                if (hasParams)
                {
                    headerRow.Add(new XElement("th", "Parameters"));
                }

                var hasSupportFlags = CatHasSupportFlags(cat);
                if (hasSupportFlags)
                {
                    headerRow.Add(new XElement("th", "Support"));
                }

                var hasSupportRoleFlags = CatHasSupportRoleFlags(cat);
                if (hasSupportRoleFlags)
                {
                    headerRow.Add(new XElement("th", "Permission support"));
                }

                var hasSupportAppFlags = CatHasSupportAppFlags(cat);
                if (hasSupportAppFlags)
                {
                    headerRow.Add(new XElement("th", "App support"));
                }

                var hasReportDef = CatHasReportDef(cat);
                if (hasReportDef)
                {
                    headerRow.Add(new XElement("th", "ReportDef"));
                }

                headerRow.Add([new XElement("th", "Value"), new XElement("th", "LongValue")]);

                // The special column sets for VAR, DEVICE and DEVICE_APPS are chosen by exact,
                // case-sensitive names; the row loop below uses the same tests, so header and
                // cells stay in step.
                if (cat.Name.Equals("VAR"))
                {
                    headerRow.Add(new XElement("th", "Unit"));
                    headerRow.Add(new XElement("th", "RW"));
                    headerRow.Add(new XElement("th", "DataType"));
                    headerRow.Add(new XElement("th", "Min"));
                    headerRow.Add(new XElement("th", "Default"));
                    headerRow.Add(new XElement("th", "Max"));
                } else if (cat.Name.Equals("DEVICE"))
                {
                    headerRow.Add(new XElement("th", "Platform"));
                    headerRow.Add(new XElement("th", "Family"));
                    headerRow.Add(new XElement("th", "Serial number regex"));
                } else if (cat.Name.Equals("DEVICE_APPS"))
                {
                    headerRow.Add(new XElement("th", "Firmware revision regex"));
                    headerRow.Add(new XElement("th", "Supported bulks"));
                    headerRow.Add(new XElement("th", "Supported reboot modes"));
                    headerRow.Add(new XElement("th", "App mode"));
                }
                catTable.Add(headerRow);
                // constants
                foreach (Constant c in cat.Constants)
                {
                    var currentRow = new XElement("tr");
                    catTable.Add(currentRow);
                    currentRow.Add([new XElement("td", c.Name), new XElement("td", c.Description)]);

                    if (hasParams)
                    {
                        var paramTxt = "NONE";
                        if (c.Parameters != null && c.Parameters.Count > 0)
                        {
                            paramTxt = JsonSerializer.Serialize(c.Parameters, BionicConstants.JsonSerializerOptions);
                        }
                        
                        currentRow.Add(new XElement("td", new XElement("pre", paramTxt)));
                    }

                    if (hasSupportFlags)
                    {
                        currentRow.Add(new XElement("td", c.SupportFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                    }

                    if (hasSupportRoleFlags)
                    {
                        currentRow.Add(new XElement("td", c.SupportRoleFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                    }

                    if (hasSupportAppFlags)
                    {
                        currentRow.Add(new XElement("td", c.SupportAppFlags?.ToString().Replace("|", " | ") ?? "NONE"));
                    }

                    if (hasReportDef)
                    {
                        var reportTxt = "NONE";
                        if (c.ReportDef != null)
                        {
                            reportTxt = JsonSerializer.Serialize(c.ReportDef, BionicConstants.JsonSerializerOptions);
                        }
                        
                        currentRow.Add(new XElement("td", new XElement("pre", reportTxt)));
                    }

                    Int64 longValue = c.LongValue();

                    // LongValue is shown in decimal and in hex: 255 prints as "255 (0xFF)".
                    currentRow.Add([new XElement("td", GetConstValue(c)),
                              new XElement("td", longValue + " (0x" + longValue.ToString("X") + ")")]);

                    if (cat.Name.Equals("VAR"))
                    {
                        // The R and W flags and the later cells stay empty when no variable type matches.
                        VariableType varType = VariableTypes.ById(c.LongValue());
                        String rw = varType?.IsReadable == true ? "R": "";
                        rw += varType?.IsWriteable == true ? "W" : ""; 
                        currentRow.Add([new XElement("td", varType?.Unit ?? "N/A"),
                                  new XElement("td", rw),
                                  new XElement("td", varType?.DataTypeAsText()),
                                  new XElement("td", varType?.MinValue),
                                  new XElement("td", varType?.DefaultValue),
                                  new XElement("td", varType?.MaxValue)]);
                    } else if (cat.Name.Equals("DEVICE"))
                    {
                        AddDeviceInfo(catTable, c, currentRow);
                    } else if (cat.Name.Equals("DEVICE_APPS"))
                    {
                        AddDeviceAppInfo(c, currentRow);
                    }
                    
                }
            }
            
            using (var sw = new StreamWriter(new FileStream(file, FileMode.Create)))
            {
                xdoc.Save(sw);
            }
        }
        /// <summary>
        /// When the constant has platforms, its own row gets no Platform, Family or Serial cells.
        /// Instead, each serial pattern adds a separate row after it, with empty cells first and
        /// then platform, family and pattern. Without platforms, three N/A cells fill the current
        /// row.
        /// </summary>
        private static void AddDeviceInfo(XElement table, Constant cnst, XElement currentRow)
        {
            var platforms = cnst.Metadata?.Platforms;
            if (platforms == null || platforms.Count() == 0)
            {
                currentRow.Add(new XElement("td", "N/A"));
                currentRow.Add(new XElement("td", "N/A"));
                currentRow.Add(new XElement("td", "N/A"));
                return;
            }

            foreach (var platform in platforms)
            {
                foreach (var family in platform.Families)
                {
                    foreach (var serial in family.SerialNumbers)
                    {
                        var mRow = new XElement("tr");
                        // Rows are appended to the table at once. The current row was added before
                        // this call, so these rows follow it in order.
                        table.Add(mRow);

                        mRow.Add(new XElement("td", ""));
                        mRow.Add(new XElement("td", ""));
                        mRow.Add(new XElement("td", ""));
                        mRow.Add(new XElement("td", ""));
                        mRow.Add(new XElement("td", platform.Name));
                        mRow.Add(new XElement("td", family.Name));
                        mRow.Add(new XElement("td", serial));
                    }
                }
            }

        }
        /// <summary>
        /// Metadata must be non-null here, since its fields are read without a check.
        /// </summary>
        private static void AddDeviceAppInfo(Constant cnst, XElement currentRow)
        {
            currentRow.Add([new XElement("td", cnst.Metadata.BaseDisFirmwareRevisionRegex),
                          new XElement("td", cnst.Metadata.SupportedBulks),
                          new XElement("td", cnst.Metadata.SupportedRebootAppModes),
                          new XElement("td", cnst.Metadata.DeviceAppMode)]);
            
        }
        /// <summary>
        /// This and the other CatHas helpers return true as soon as one constant has the data. A
        /// null or empty constant list gives false.
        /// </summary>
        private static bool CatHasParam(Category cat)
        {
            if (cat.Constants != null && cat.Constants.Count > 0)
            {
                foreach (Constant c in cat.Constants)
                {
                    if (c.Parameters != null && c.Parameters.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool CatHasReportDef(Category cat)
        {
            if (cat.Constants != null && cat.Constants.Count > 0)
            {
                foreach (Constant c in cat.Constants)
                {
                    if (c.ReportDef != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Flags count only when their numeric value is above zero; zero or negative values leave
        /// the column out.
        /// </summary>
        private static bool CatHasSupportFlags(Category cat)
        {
            if (cat.Constants != null && cat.Constants.Count > 0)
            {
                foreach (Constant c in cat.Constants)
                {
                    if (c.SupportFlags != null && c.SupportFlagsLongValue() > 0)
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
                foreach (Constant c in cat.Constants)
                {
                    if (c.SupportRoleFlags != null && c.SupportRoleFlagsLongValue() > 0)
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
                foreach (Constant c in cat.Constants)
                {
                    if (c.SupportAppFlags != null && c.SupportAppFlagsLongValue() > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Symbolic values get spaces around "|" and "+", so "A|B+1" prints as "A | B + 1". Byte
        /// values print as "[1, 2, 3]". With neither set, the fixed fallback text is returned.
        /// </summary>
        private static String GetConstValue(Constant c)
        {
            if (c.Value != null)
            {
                return c.Value.ToString().Replace("|", " | ").Replace("+", " + ");
            }
            else if (c.ValueBytes != null)
            {
                StringBuilder sb = new ("["); String sep = "";
                foreach (Object element in c.ValueBytes)
                {
                    sb.Append(sep);
                    sb.Append(element.ToString());
                    sep = ", ";
                }
                sb.Append("]");

                return sb.ToString();
            }

            return "DUNNO!";
        }

        /// <summary>
        /// The app constant is looked up in the shared Instance, and BULKTYPE in this object. A
        /// bulk type is kept when all its bits lie inside the app's mask. With mask 0x6 and types
        /// 0x1, 0x2, 0x4, the result is 0x2 and 0x4. An unknown app falls back to 0xFFFF_FFFF, so
        /// every type that fits in 32 bits passes, and a type with value 0 always passes.
        /// </summary>
        public UInt32[] SupportedBulkUploadTypes(String appName)
        {
            Int64 bulkSupport = BionicConstants.Instance.GetConstant("DEVICE_APPS." + appName)?.SupportBulksLongValue() ?? 0xFFFF_FFFF;
            List<UInt32 > ok = new ();
            // support 'em all by default
            foreach (Constant bulkSupported in GetCategory("BULKTYPE").Constants)
            {
                Int64 current = bulkSupported.LongValue();
                if ((current & bulkSupport) == current)
                {
                    ok.Add((UInt32)current);
                }
            }

            return ok.ToArray();
        }

        /// <summary>
        /// Same bit test as SupportedBulkUploadTypes, applied to DEVICE_APP_MODE values and the
        /// app's reboot-mode mask. An unknown app again allows all modes.
        /// </summary>
        public UInt32[] SupportedRebootTypes(String appName)
        {
            Int64 suptRbts = this.GetConstant("DEVICE_APPS." + appName)?.SupportedRebootModesLongValue() ?? 0xFFFF_FFFF;
            List<UInt32> ok = new ();
            foreach (Constant supportedRebootType in GetCategory("DEVICE_APP_MODE").Constants)
            {
                Int64 current = supportedRebootType.LongValue();
                if ((current & suptRbts) == current)
                {
                    ok.Add((UInt32)current);
                }
            }

            return ok.ToArray();
        }

        /// <summary>
        /// An unknown app gives both masks as 0. In the overload, (x &amp; 0) == 0 is then true for
        /// every report, so only the role and app checks filter the result.
        /// </summary>
        public Dictionary<String, Report> SupportedReports(String deviceAppName, Byte role = 0xFF, Byte app = 0xFF)
        {
            var info = BionicConstants.GetDeviceAppInfo(deviceAppName);
            UInt32 reports = info?.SupportedReports ?? 0;
            Int64 deviceApp = info?.Value ?? 0;
            return this.SupportedReports(deviceApp, reports, role, app);
        }

        /// <summary>
        /// A report passes if its support flags hold every bit of flags, share any bit with
        /// global_flags, or global_flags is exactly 0xFFFFFFFF. Only then are the app and role
        /// checks applied. Reports with no known definition are traced and skipped. Two reports
        /// with the same name make Add throw.
        /// </summary>
        public Dictionary<String, Report> SupportedReports(Int64 flags, Int64 global_flags, Byte role = 0xFF, Byte app = 0xFF)
        {
            Dictionary<String, Report> srpts = new ();
            foreach (Constant reportConstant in this.GetCategory("DEVICE_REPORTS").Constants)
            {
                if ((reportConstant.SupportFlagsLongValue() & flags) == flags || (reportConstant.SupportFlagsLongValue() & global_flags) > 0 || global_flags == 0xFFFFFFFF)
                {
                    if (reportConstant.SupportsApp(app) && reportConstant.SupportsRole(role))
                    {
                        Report rptt = Report.ReportFromId(reportConstant.LongValue());
                        if (rptt != null)
                        {
                            srpts.Add(rptt.Name, rptt);
                        } else
                        {
                            this.logger.LogTrace("Attemting to support NULL report {name} ", reportConstant.Name);
                        }
                    }
                }
            }

            return srpts;
        }

        /// <summary>
        /// Unlike SupportedRebootTypes, an unknown app gives mask 0 here, so only DEVICE_APP_MODE
        /// constants whose value is 0 are returned.
        /// </summary>
        public static List<Constant> SupportedRebootModes(String deviceAppName)
        {
            DeviceAppInfo info = BionicConstants.GetDeviceAppInfo(deviceAppName);
            UInt32 bitMask = info?.SupportedRebootModes ?? 0;
            return BionicConstants.Instance.GetConstantsFromCategoryWithMask("DEVICE_APP_MODE", bitMask);
        }

        /// <summary>
        /// An action passes the mask test when its support flags hold all bits of the app's value,
        /// share a bit with the app's action mask, or that mask is 0xFFFFFFFF. An unknown app makes
        /// devMask 0, so every action passes that test. Results are keyed by the short constant
        /// name, and Action objects are resolved by the full name. Actions that do not resolve are
        /// logged and skipped.
        /// </summary>
        public Dictionary<String, Action> SupportedActions(String deviceAppName, Byte userRole, Byte app)
        {
            UInt32 suppCommands = BionicConstants.GetDeviceAppInfo(deviceAppName)?.SupportedActions ?? 0;
            Dictionary<String, Action> ok = new ();
            Int64 devMask = this.GetConstant("DEVICE_APPS." + deviceAppName)?.LongValue() ?? 0;
            foreach (Constant command in GetCategory("ACTION").Constants)
            {
                // does it have any bits that the device supports?
                if ((command.SupportFlagsLongValue() & devMask) == devMask || 
                    (command.SupportFlagsLongValue() & suppCommands) > 0 || suppCommands == 0xFFFFFFFF)
                {
                    if (command.SupportsApp(app) && command.SupportsRole(userRole))
                    {
                        Action rComm = Action.ActionFromConstantName(command.FullName);
                        if (rComm != null)
                        {
                            ok.Add(command.Name, rComm);
                        } else
                        {
                            this.logger.LogWarning("Attemting to support NULL action {name}", command.Name);
                        }
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Same selection rule as SupportedActions, applied to the VAR category. Each passing
        /// constant's value is resolved through VariableTypes.ById, and constants with no variable
        /// type are logged and skipped. A repeated name makes Add throw.
        /// </summary>
        public Dictionary<String, VariableType> SupportedVariables(String deviceAppName, Byte userRole, Byte app)
        {
            UInt32 suppVars = BionicConstants.GetDeviceAppInfo(deviceAppName)?.SupportedVariables ?? 0;
            Dictionary<String, VariableType> ok = new ();

            Int64 devMask = this.GetConstant("DEVICE_APPS." + deviceAppName)?.LongValue() ?? 0;
            foreach (Constant variable in GetCategory("VAR").Constants)
            {
                // does it have any bits that the device supports?
                if ((variable.SupportFlagsLongValue() & devMask) == devMask || (variable.SupportFlagsLongValue() & suppVars) > 0 || suppVars == 0xFFFFFFFF)
                {
                    if (variable.SupportsApp(app) && variable.SupportsRole(userRole))
                    {
                        VariableType v = VariableTypes.ById(variable.LongValue());
                        if (v != null)
                        {
                            ok.Add(variable.Name, v);
                        } else
                        {
                            this.logger.LogWarning("Attemting to support NULL varible {name}", variable.Name);
                        }
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Keeps each constant whose bits all lie inside mask. With mask 0x5, values 0x1, 0x4 and
        /// 0x5 pass and 0x2 does not, and a value of 0 always passes. The category must exist,
        /// because the result of GetCategory is used without a null check.
        /// </summary>
        public List<Constant> GetConstantsFromCategoryWithMask(String catName, Int64 mask)
        {
            List<Constant> returnMe = new ();
            foreach (Constant constant in this.GetCategory(catName).Constants)
            {
                if ((mask & constant.LongValue()) == constant.LongValue())
                {
                    returnMe.Add(constant);

                }
            }

            return returnMe;
        }

    }
}
