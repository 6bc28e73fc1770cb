/*
 * Records the outcome of one test run and prepares it for storage: a return code, logs, a results
 * map, named series of plotted points, and a variable under test flattened into Vut* strings.
 * PrepareForDatabase copies the live variable under test into those strings and then calls
 * ApplyRootTestResultData, which copies identity and plot options from Test and fills empty
 * labelled slots from the root test's "TestResult_" settings. Parameters and settings share one
 * metadata store with the remaining entries, told apart by the "tp_" and "ts_" key prefixes. Lists
 * and maps excluded from mapping and JSON are persisted through the string properties _logs,
 * _logReportIds and _results, and point lists round-trip through Brotli-compressed JSON.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Linq;
using Dalreren.Sysanex.Common.Testing.TestResultData;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing.Utils;
using Dalreren.Sysanex.Common.Testing.VariableUnderTest;

namespace Dalreren.Sysanex.Common.Testing;

public class TestResult : BaseModel
{
    /// <summary>
    /// Metadata keys with this prefix are test parameters; GetTestParameters strips it again, so a
    /// stored "tp_gain" comes back as "gain".
    /// </summary>
    private const string TEST_PARAMETER_PREFIX = "tp_";
    /// <summary>
    /// Marks test settings in the same store; GetTestMetadata excludes both prefixes, so it returns
    /// only the remaining entries.
    /// </summary>
    private const string TEST_SETTINGS_PREFIX = "ts_";

    /// <summary>
    /// Created on first read of TestResultPointLists, so that getter never returns null.
    /// </summary>
    private List<TestResultPointList>? _testResultPointLists;
    /// <summary>
    /// Cached variable under test; the getter rebuilds it from the Vut* strings while it is null.
    /// </summary>
    private BaseVariableUnderTest? vut;
    private TestBase? test;
    /// <summary>
    /// Message kept for when no live Exception is attached, such as after loading.
    /// </summary>
    private string? exceptionMessage_;

    public String? TestSuiteResultId { get; set; }

    public String? PeripheralId { get; set; }

    public String? ClientId { get; set; }

    public String? ParentId { get; set; }

    [Obsolete(
        "Here for backwards compatability, use TestSuiteResult functionality instead")]
    public string? TestResultsId { get; set; }

    public int SiblingIndex { get; set; }

    [JsonIgnore] public bool IsRoot => string.IsNullOrEmpty(ParentId);


    [JsonIgnore] public virtual Peripheral? Peripheral { get; set; }

    [JsonIgnore] public virtual TestSuiteResult? TestSuiteResult { get; set; }

    [JsonIgnore] public virtual TestResult? Parent { get; set; }

    public List<TestResultPointList> TestResultPointLists
    {
        get => _testResultPointLists ?? (_testResultPointLists = new List<TestResultPointList>());
        set => _testResultPointLists = value;
    }


    [Description("The id of the device under test")]
    public string? DutId { get; set; }

    public string? DutId0 { get; set; }
    public string? DutId0Label { get; set; }

    public string? DutId1 { get; set; }
    public string? DutId1Label { get; set; }

    public string? DutId2 { get; set; }
    public string? DutId2Label { get; set; }

    public string? String0Label { get; set; }
    public string? String0 { get; set; }
    public string? String1Label { get; set; }
    public string? String1 { get; set; }
    public string? String2Label { get; set; }
    public string? String2 { get; set; }

    public string? DateTime0Label { get; set; }
    public DateTime? DateTime0 { get; set; }
    public string? DateTime1Label { get; set; }
    public DateTime? DateTime1 { get; set; }
    public string? DateTime2Label { get; set; }
    public DateTime? DateTime2 { get; set; }

    public string? Long0Label { get; set; }
    public long? Long0 { get; set; }

    public string? Long1Label { get; set; }
    public long? Long1 { get; set; }

    public string? Long2Label { get; set; }
    public long? Long2 { get; set; }

    public string? Double0Label { get; set; }
    public double? Double0 { get; set; }

    public string? Double1Label { get; set; }
    public double? Double1 { get; set; }

    public string? Double2Label { get; set; }
    public double? Double2 { get; set; }

    [Description("The id of the test owning these results")]
    public string? TestId { get; set; }

    public string? TestName { get; set; }

    public string? TestDescription { get; set; }
    public TestResultRenderOptions? RenderOptions { get; set; }

    public string? VutClass { get; set; }

    public string? VutName { get; set; }

    [Description("Expected min value")] public string? VutExpectedMin { get; set; }

    [Description("Expected max value")] public string? VutExpectedMax { get; set; }

    [Description("Actual value")] public string? VutActual { get; set; }

    [NotMapped]
    [JsonIgnore]
    [Description("The Variable Under Test")]
    public BaseVariableUnderTest? VariableUnderTest
    {
        get
        {
            // After loading, only the Vut* strings exist, so the factory rebuilds the object from
            // them and the result is cached until the setter replaces it.
            if (vut == null)
            {

                vut = VariableUnderTestFactory.Create(
                    VutClass,
                    VutName,
                    VutExpectedMax,
                    VutExpectedMin,
                    VutActual);
            }

            return vut;
        }
        set
        {
            // Setting syncs the Vut* strings at once, and because PrepareForDatabase also runs
            // ApplyRootTestResultData, TestName, TestId and the render options fall back to
            // defaults if Test is not set yet. Assigning null leaves the strings as they were, so
            // the next get rebuilds from them.
            vut = value;
            PrepareForDatabase();
        }
    }

    [Description("The TestResult return code")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public TestReturnCode ReturnCode { get; set; } = TestReturnCode.NotTested;


    [NotMapped]
    [JsonIgnore]
    public List<string> LogReportIds { get; internal set; } = new();


    [NotMapped]
    [JsonIgnore]
    public List<string> Logs { get; internal set; } = new();


    [NotMapped] [JsonIgnore] public Dictionary<string, object?> Results { get; private set; } = new();

    /// <summary>
    /// Serialises AddPoint so two threads adding to a series that does not exist yet cannot create
    /// two lists with the same name.
    /// </summary>
    private readonly Lock pointLock = new();

    public TestResult()
    {
    }

    /// <summary>
    /// Gives the result a fresh GUID id and a UTC creation time; assigning through Test also
    /// records TestBaseClass.
    /// </summary>
    public TestResult(TestBase? test)
    {
        Id = Guid.NewGuid().ToString();
        Created = DateTime.UtcNow;
        Test = test;
    }

    public void PrepareForDatabase()
    {
        // Each value goes through the variable's own ObjectToString, so the factory in the getter
        // can rebuild it; with vut null the existing Vut* strings stay untouched.
        if (vut != null)
        {
            VutClass = vut.GetType().FullName;
            VutName = vut.Name;
            VutExpectedMax = vut.ObjectToString(vut.ExpectedMax);
            VutExpectedMin = vut.ObjectToString(vut.ExpectedMin);
            VutActual = vut.ObjectToString(vut.Actual);
        }

        ApplyRootTestResultData();

    }

    /// <summary>
    /// Null-safe lookup through Test, Root and Settings: any missing link yields null rather than
    /// an exception.
    /// </summary>
    private object? GetSafeRootSettingObj(string key)
    {
        return Test?.Root?.Settings?.Get(key);
    }

    private string? GetSafeRootSettingString(string key)
    {
        // A value that is not a string yields null here, not an exception.
        return GetSafeRootSettingObj(key) as string;
    }

    private long? GetSafeRootSettingLong(string key)
    {
        var o = GetSafeRootSettingObj(key);
        if (o == null) return null;
        // Convert accepts any IConvertible, so a stored int 42 or the string "42" both give 42L; a
        // value it cannot convert throws.
        return Convert.ToInt64(o);
    }

    private double? GetSafeRootSettingDouble(string key)
    {
        var o = GetSafeRootSettingObj(key);
        if (o == null) return null;
        // As with the long version, a stored string such as "1.5" is parsed (with the current
        // culture), and an unconvertible value throws.
        return Convert.ToDouble(o);
    }

    private DateTime? GetSafeRootSettingDateTime(string key)
    {
        var o = GetSafeRootSettingObj(key);
        if (o == null) return null;
        // A direct unbox: the setting must already be a DateTime; a date held as text throws
        // InvalidCastException.
        return (DateTime?)o;
    }

    public Dictionary<string, object?> GetTestMetadata()
    {
        var retval = new Dictionary<string, object?>();
        var all = GetAllMetadata();
        foreach (var key in all.Keys)
        {
            // Keeps entries that are neither parameters nor settings; null-valued entries are
            // dropped here and in the other two getters.
            if (!key.StartsWith(TEST_PARAMETER_PREFIX))
                if (!key.StartsWith(TEST_SETTINGS_PREFIX))
                    if (all[key] is not null)
                    {
                        retval[key] = all[key];
                    }
        }

        return retval;
    }

    public virtual Dictionary<string, object?> GetTestParameters()
    {
        var retval = new Dictionary<string, object?>();
        var all = GetAllMetadata();
        foreach (var key in all.Keys)
        {
            if (key.StartsWith(TEST_PARAMETER_PREFIX))
                if (all[key] is not null)
                {
                    // Example: "tp_gain" with value 2 is returned as "gain" → 2.
                    retval[key.Replace(TEST_PARAMETER_PREFIX, "")] = all[key];
                }
        }

        return retval;
    }

    /// <summary>
    /// Copies test parameters into test result
    /// </summary>
    public void SetTestParameters(TestBase? test)
    {
        // A null test adds nothing and leaves earlier metadata as it is.
        if (test == null) return;

        var parameters = test.GetParameters();

        foreach (var key in parameters.Keys)
        {
            AddMetadata(TEST_PARAMETER_PREFIX + key, parameters[key]);
        }
    }

    public virtual Dictionary<string, object?> GetTestSettings()
    {
        var retval = new Dictionary<string, object?>();
        var all = GetAllMetadata();
        foreach (var key in all.Keys)
        {
            if (key.StartsWith(TEST_SETTINGS_PREFIX))
                if (all[key] is not null)
                {
                    retval[key.Replace(TEST_SETTINGS_PREFIX, "")] = all[key];
                }
        }

        return retval;
    }

    /// <summary>
    /// Copies test settings into test result
    /// </summary>
    public void SetTestSettings(TestBase? test)
    {
        if (test == null) return;

        SimpleSettingsBase settings = test.Settings;

        foreach (var key in settings.Keys)
        {
            AddMetadata(TEST_SETTINGS_PREFIX + key, settings.Get(key));
        }
    }
        
    public void ApplyRootTestResultData()
    {

        // Identity fields are overwritten on every call, so with Test null TestName and TestId
        // become null, TestDescription becomes empty and TestBaseClass becomes "TestBase".
        TestName = Test?.Name;
        TestId = Test?.Id;
        TestDescription = Test?.Description ?? "";
        TestBaseClass = Test?.GetType().FullName ?? "TestBase";

        SetTestParameters(Test);
        SetTestSettings(Test);

        // An existing options object is reused, but each field is overwritten from Test; with no
        // Test the fallbacks match the property defaults in TestResultRenderOptions, such as line
        // tension 100 and format "F2".
        RenderOptions ??= new TestResultRenderOptions();
        RenderOptions.ShouldFail = (Test?.ShouldFail ?? false);
        RenderOptions.OutputIncludeTestHeader = (Test?.OutputIncludeTestHeader ?? true);
        RenderOptions.OutputIncludeTestRunInfo = (Test?.OutputIncludeTestRunInfo ?? true);
        RenderOptions.OutputIncludeTestRunSummary = (Test?.OutputIncludeTestRunSummary ?? true);
        RenderOptions.PlotType = (Test?.PlotType ?? PlotType.Interval);
        RenderOptions.PlotUnit = (Test?.PlotUnit ?? PlotUnit.Milliseconds);
        RenderOptions.PlotLabelX = (Test?.PlotLabelX);
        RenderOptions.PlotLabelY = (Test?.PlotLabelY);
        RenderOptions.PlotLegend = (Test?.PlotLegend);
        RenderOptions.PlotLineTension = (Test?.PlotLineTension ?? 100);
        RenderOptions.PlotSteppedLine = (Test?.PlotSteppedLine ?? false);
        RenderOptions.PlotBorderColor = (Test?.PlotBorderColor ?? "auto");
        RenderOptions.PlotFill = (Test?.PlotFill ?? false);
        RenderOptions.PlotRealStringFormat = (Test?.PlotRealStringFormat ?? "F2");
        RenderOptions.PlotBorderDashLength = (Test?.PlotBorderDashLength ?? 0);
        RenderOptions.PlotBorderDashGapLength = (Test?.PlotBorderDashGapLength ?? 0);
        RenderOptions.Head = Test?.Head ?? [];
        RenderOptions.MarkupPreface = Test?.MarkupPreface ?? [];
        RenderOptions.MarkupAbstract = Test?.MarkupAbstract ?? [];
        RenderOptions.MarkupPostface = Test?.MarkupPostface ?? [];


        // The ??= keeps any value already present, such as one loaded or set by the test, and
        // fills only empty slots: a root setting "TestResult_String0" = "batch A" lands in String0
        // only while String0 is null.
        PeripheralId ??= GetSafeRootSettingString("TestResult_PeripheralId");

        DutId ??= GetSafeRootSettingString("TestResult_DutId");

        DutId0 ??= GetSafeRootSettingString("TestResult_DutId0");
        DutId1 ??= GetSafeRootSettingString("TestResult_DutId1");
        DutId2 ??= GetSafeRootSettingString("TestResult_DutId2");

        DutId0Label ??= GetSafeRootSettingString("TestResult_DutId0Label");
        DutId1Label ??= GetSafeRootSettingString("TestResult_DutId1Label");
        DutId2Label ??= GetSafeRootSettingString("TestResult_DutId2Label");

        String0 ??= GetSafeRootSettingString("TestResult_String0");
        String0Label ??= GetSafeRootSettingString("TestResult_String0Label");

        String1 ??= GetSafeRootSettingString("TestResult_String1");
        String1Label ??= GetSafeRootSettingString("TestResult_String1Label");

        String2 ??= GetSafeRootSettingString("TestResult_String2");
        String2Label ??= GetSafeRootSettingString("TestResult_String2Label");

        // Long and double slots go through Convert, so a numeric setting of another type still
        // fits; DateTime slots need a stored DateTime.
        Long0 ??= GetSafeRootSettingLong("TestResult_Long0");
        Long0Label ??= GetSafeRootSettingString("TestResult_Long0Label");

        Long1 ??= GetSafeRootSettingLong("TestResult_Long1");
        Long1Label ??= GetSafeRootSettingString("TestResult_Long1Label");

        Long2 ??= GetSafeRootSettingLong("TestResult_Long2");
        Long2Label ??= GetSafeRootSettingString("TestResult_Long2Label");

        Double0 ??= GetSafeRootSettingDouble("TestResult_Double0");
        Double0Label ??= GetSafeRootSettingString("TestResult_Double0Label");

        Double1 ??= GetSafeRootSettingDouble("TestResult_Double1");
        Double1Label ??= GetSafeRootSettingString("TestResult_Double1Label");

        Double2 ??= GetSafeRootSettingDouble("TestResult_Double2");
        Double2Label ??= GetSafeRootSettingString("TestResult_Double2Label");

        DateTime0 ??= GetSafeRootSettingDateTime("TestResult_DateTime0");
        DateTime0Label ??= GetSafeRootSettingString("TestResult_DateTime0Label");

        DateTime1 ??= GetSafeRootSettingDateTime("TestResult_DateTime1");
        DateTime1Label ??= GetSafeRootSettingString("TestResult_DateTime1Label");

        DateTime2 ??= GetSafeRootSettingDateTime("TestResult_DateTime2");
        DateTime2Label ??= GetSafeRootSettingString("TestResult_DateTime2Label");


        // Keys already taken into properties above; DutName and DutType are listed as well, so
        // they never reach metadata.
        var ignore = new[]
        {
            "TestResult_PeripheralId",
            "TestResult_String0Label",
            "TestResult_String1Label",
            "TestResult_String2Label",
            "TestResult_Long0Label",
            "TestResult_Long1Label",
            "TestResult_Long2Label",
            "TestResult_DateTime0Label",
            "TestResult_DateTime1Label",
            "TestResult_DateTime2Label",
            "TestResult_Double0Label",
            "TestResult_Double1Label",
            "TestResult_Double2Label",
            "TestResult_String0",
            "TestResult_String1",
            "TestResult_String2",
            "TestResult_Long0",
            "TestResult_Long1",
            "TestResult_Long2",
            "TestResult_Double0",
            "TestResult_Double1",
            "TestResult_Double2",
            "TestResult_DateTime0",
            "TestResult_DateTime1",
            "TestResult_DateTime2",
            "TestResult_DutName",
            "TestResult_DutType",
            "TestResult_DutId",
            "TestResult_DutId0",
            "TestResult_DutId1",
            "TestResult_DutId2",
            "TestResult_DutId0Label",
            "TestResult_DutId1Label",
            "TestResult_DutId2Label",
        };

        // Every other root setting starting with "TestResult_" becomes free metadata with that
        // prefix removed, so "TestResult_Operator" is stored under "Operator".
        if (Test != null && Test.Root != null)
            foreach (var key in Test.Root.Settings.Keys)
            {
                // Append keys that has not been set to metadata
                if (key.StartsWith("TestResult_"))
                    if (!ignore.Contains(key))
                    {
                        var setting = Test?.Root?.GetSetting(key);
                        AddMetadata(key.Replace("TestResult_", ""), setting);
                    }
            }
    }
        
    [NotMapped]
    [JsonIgnore]
    public TestBase? Test
    {
        get => test;
        set
        {
            // Keeps TestBaseClass in step with the assigned test; assigning null clears it.
            test = value;
            TestBaseClass = value?.GetType().FullName;
        }
    }

    [Description("The name of the TestBase class")]
    public string? TestBaseClass { get; set; }


    [Description("The number of retries")] public int Retries { get; set; }

    [Description("The number of iterations")]
    public int Iterations { get; set; }

    public string? ExceptionMessage
    {
        // A live Exception wins; after loading, where Exception is neither mapped nor serialised,
        // the stored text is returned instead.
        get => Exception?.Message ?? exceptionMessage_;
        set => exceptionMessage_ = value;
    }

    [NotMapped]
    [JsonIgnore]
    [Description("The exception if this failed")]
    public Exception? Exception { get; set; }

    [NotMapped]
    [JsonIgnore]
    [Description("The HtmlResult")]
    public XElement? HtmlResult { get; set; }

    public string _logReportIds
    {
        // Storage and JSON form of LogReportIds, which itself is excluded from both; null or empty
        // input gives an empty list.
        get => JsonSerializer.Serialize(LogReportIds);
        set => LogReportIds = string.IsNullOrEmpty(value) ? new() : JsonSerializer.Deserialize<List<string>>(value)!;
    }

    public string _logs
    {
        get => JsonSerializer.Serialize(Logs);
        set => Logs = string.IsNullOrEmpty(value) ? new() : JsonSerializer.Deserialize<List<string>>(value)!;
    }

    public string _results
    {
        get => JsonSerializer.Serialize(Results);
        // System.Text.Json returns object values as JsonElement, so a number put into Results is a
        // JsonElement, not a double, after a round trip.
        set => Results = string.IsNullOrEmpty(value) ? new() : JsonSerializer.Deserialize<Dictionary<string, object?>>(value)!;
    }


    internal void AddDataPointsStatisticsToTestResult()
    {
        // Only series with at least two points get statistics. Example: series "Voltage" with 3
        // points logs "key Voltage" and adds Voltage_MIN, Voltage_MAX, Voltage_STDEV, Voltage_MEAN
        // and Voltage_COUNT = 3 to Results; a one-point series adds nothing.
        if (TestResultPointLists?.Count > 0)
            foreach (var list in TestResultPointLists)
            {
                if (list.Count > 1)
                {
                    AddLog("key " + list.Name);
                    Results ??= new Dictionary<string, object?>();
                    Results[list.Name + "_MIN"] = list.Min();
                    Results[list.Name + "_MAX"] = list.Max();

                    Results[list.Name + "_STDEV"] = list.StandardDeviation();
                    Results[list.Name + "_MEAN"] = list.Mean();
                    Results[list.Name + "_COUNT"] = list.Count;
                }
            }
    }

    /// <summary>
    /// Empties the outcome before a new run; Id, Created, Test and the stored Vut* values stay.
    /// </summary>
    public void Clear()
    {
        ReturnCode = TestReturnCode.NotTested;
        Retries = 0;
        Iterations = 0;
        Exception = null;
        // Exception is cleared first because the getter would otherwise keep reporting its
        // message; this line then empties the stored text.
        ExceptionMessage = null;
        Results.Clear();
        Logs.Clear();
        LogReportIds.Clear();
        TestResultPointLists.Clear();
    }

    public void AddLog(string s)
    {
        // Each entry starts with the UTC time in the sortable "u" format (yyyy-MM-dd HH:mm:ssZ)
        // and a space.
        Logs?.Add(DateTime.UtcNow.ToString("u") + " " + s);
    }

    public override string ToString()
    {
        return "[TestResult " +
               ", Test:" + Test?.Name +
               ", returnCode:" + ReturnCode +
               (Exception != null ? ", Exception:" + Exception.Message : "") +
               "]";
    }

    public static byte[]? CompressPointLists(List<TestResultPointList> testResultPointLists)
    {
        // An empty list is stored as null, and DecompressPointLists turns null back into an empty
        // list, so emptiness survives the round trip.
        if (testResultPointLists.Count == 0) return null;

        var json = JsonSerializer.Serialize(testResultPointLists);
        var jsonBytes = Encoding.UTF8.GetBytes(json);
        using var compressedStream = new MemoryStream();
        // The inner using disposes the BrotliStream before ToArray; disposing writes the final
        // compressed block, and reading earlier would give truncated data.
        using (var brotli = new BrotliStream(compressedStream, CompressionLevel.Optimal))
        {
            brotli.Write(jsonBytes, 0, jsonBytes.Length);
        }
        return compressedStream.ToArray();
    }

    public static List<TestResultPointList> DecompressPointLists(byte[]? compressed)
    {
        if (compressed == null) return [];

        using var inMem = new MemoryStream(compressed);
        using var decompStream = new BrotliStream(inMem, CompressionMode.Decompress);
        using var reader = new StreamReader(decompStream, Encoding.UTF8);
        var json = reader.ReadToEnd();

        return JsonSerializer.Deserialize<List<TestResultPointList>>(json)!;
    }

    public uint IntervalMs
    {
        get
        {
            // 0 when there are no series; otherwise the interval of the first series, which
            // AddPoint sets from Test.PlotIntervalMs, or 10, when it creates a list.
            return TestResultPointLists?.Count == 0
                ? 0
                : TestResultPointLists?[0].IntervalMs ?? 0;
        }
    }

    /// <summary>
    /// Adds a point to the TestResultPointLists by Name of the TestResultPointList
    /// </summary>
    public void AddPoint(string series, double value)
    {
        // The overloads differ only in how the TestResultPoint is built; all end in the locked
        // overload below.
        AddPoint(series, new TestResultPoint(value));
    }

    public void AddPoint(string series, DateTime at, double value)
    {
        AddPoint(series, new TestResultPoint(at, value));
    }


    public void AddPoint(string series, TestResultPoint p)
    {
        // Held until the method returns, covering the lookup, the creation and the Add.
        using var _ = pointLock.EnterScope();

        // string.Equals(string) is ordinal and case-sensitive, so "Temp" and "temp" are separate
        // series.
        TestResultPointList? list = TestResultPointLists
            ?.FirstOrDefault(t => t.Name.Equals(series));
        if (list == null)
        {
            // The interval is set only here, when the series is first created; later points in the
            // series do not change it.
            list = new TestResultPointList(series)
            {
                IntervalMs = Test?.PlotIntervalMs ?? 10
            };
            TestResultPointLists?.Add(list);
        }
        list.Add(p);
    }
}
