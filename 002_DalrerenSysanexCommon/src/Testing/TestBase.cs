using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Testing.Utils;
using Dalreren.Sysanex.Common.Testing.TestGroups;
using Dalreren.Sysanex.Common.Testing.TestResultData;
using Dalreren.Sysanex.Common.Testing.VariableUnderTest;
using System.ComponentModel;
using System.Text;
using System.Text.Json.Serialization;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing;

#region TestBase will be basis for a test
/// <summary>
/// This is the base for a single test or a group. Parent and Root link it into a tree of TestGroup
/// nodes, and every instance owns one Result.
/// </summary>
public abstract class TestBase : ICloneable
{
	#region Protected fields
	protected readonly ILogger logger;
	#endregion

	#region Runtime culture information

	/// <summary>
	/// Minimize logging
	/// </summary>
	[Description("If silent, we try to minimize logging")]
	[Category("1. General")]
	public bool Silent { get; set; }
	#endregion

	#region Plot information

	/// <summary>
	/// Add points from this test to parent
	/// </summary>
	[Description("Add points from this test to parent")]
	[Category("3. Plotting")]
	public bool AddPointsToParent { get; set; }

	/// <summary>
	/// Shift point value by addition factor
	/// </summary>
	[Description("Shift point value by addition factor")]
	[Category("3. Plotting")]
	public double PlotAddFactor { get; set; }
	#endregion

	#region Output preferences

	/// <summary>
	/// Html additions for the head.  Can contain multiple single line $() expressions
	/// </summary>
	[Description("Html additions for the head.  Can contain multiple single line $() expressions")]
	[Category("4. Output")]
	public string[] Head { get; set; } = [];

	/// <summary>
	/// Abstract markup values for output.  Adds a section after the title for the test.  Can contain multiple single line $() expressions and <$ ... $> bulks
	/// </summary>
	[Description("Abstract markup values for output.  Adds a section after the title for the test.  Can contain multiple single line $() expressions and <$ ... $> bulks")]
	[Category("4. Output")]
	public string[] MarkupAbstract { get; set; } = [];

	/// <summary>
	/// Preface markup values for output. Adds a section before any output for the test.  Can contain multiple single line $() expressions and <$ ... $> bulks
	/// </summary>
	[Description("Preface markup values for output. Adds a section before any output for the test.  Can contain multiple single line $() expressions and <$ ... $> bulks")]
	[Category("4. Output")]
	public string[] MarkupPreface { get; set; } = [];

	/// <summary>
	/// Postface markup values for output. Adds a section after all output for the test. Can contain multiple single line $() expressions and <$ ... $> bulks
	/// </summary>
	[Description("Postface markup values for output. Adds a section after all output for the test. Can contain multiple single line $() expressions and <$ ... $> bulks")]
	[Category("4. Output")]
	public string[] MarkupPostface { get; set; } = [];

	/// <summary>
	/// Should generated HTML be indented.  Can be good for debugging, but can also mess up <pre> and ``` blocks
	/// </summary>
	[Description("Should generated HTML be indented.  Can be good for debugging, but can also mess up <pre> and ``` blocks")]
	[Category("4. Output")]
	public bool IndentHtml { get; set; }

	/// <summary>
	/// Include a test header in output
	/// </summary>
	[Description("Include test header in output")]
	[Category("4. Output")]
	public bool OutputIncludeTestHeader { get; set; } = true;

	/// <summary>
	/// Include a test run summary in output
	/// </summary>
	[Description("Include test run summary in output")]
	[Category("4. Output")]
	public bool OutputIncludeTestRunSummary { get; set; } = true;

	/// <summary>
	/// Include the test run info in output test run summary
	/// </summary>
	[Description("Include test run information in output")]
	[Category("4. Output")]
	public bool OutputIncludeTestRunInfo { get; set; } = true;
	#endregion

	#region Misc
	/// <summary>
	/// Settings object with key/value storage
	/// </summary>
	[Description("The settings object")]
	[Browsable(false)]
	public SimpleSettingsBase Settings { get; set; } = new SimpleSettingsBase();

	/// <summary>
	/// Pre and post test run functions.
	/// </summary>
	[Browsable(false)]
	[JsonIgnore]
	public Func<TestBase, TestReturnCode>? PreRun { get; set; }

	/// <summary>
	/// Run this after a test is done.
	/// </summary>
	[Browsable(false)]
	[JsonIgnore]
	public Func<TestBase, TestReturnCode>? PostRun { get; set; }

	/// <summary>
	/// Invoked before a test and after a test
	/// </summary>
	[Browsable(false)]
	[JsonIgnore]
	public Func<TestBase, TestRunPointOfOperation, bool>? OnRun { get; set; }

	/// <summary>
	/// Used to connect a TestRun.ShouldStop
	/// </summary>
	[JsonIgnore]
	[Browsable(false)]
	public Func<bool>? ShouldStop { get; set; }
	#endregion

	#region Test dependent fields

	/// <summary>
	/// Id used as reference by other tests
	/// </summary>
	[Description("Used for internal referencing between tests")]
	[Category("1. General")]
	public string? Id { get; set; }

	/// <summary>
	/// Plot type
	/// </summary>
	[Description("Plot type where applicable")]
	[Category("3. Plotting")]
	public TestResultData.PlotType PlotType { get; set; }

	/// <summary>
	/// Interval in milliseconds when PlotType is interval
	/// </summary>
	[Description("Interval in milliseconds when PlotType is interval")]
	[Category("3. Plotting")]
	public uint PlotIntervalMs { get; set; } = 10;

	/// <summary>
	/// The legend for the serie.  If empty the serie name will be used
	/// </summary>
	[Description("The legend for the serie.  If empty the serie name will be used")]
	[Category("3. Plotting")]
	public string? PlotLegend { get; set; }

	/// <summary>
	/// What format string to use when converting real numbers to string
	/// </summary>
	[Description("Format when converting real numbers to string")]
	[Category("3. Plotting")]
	public string PlotRealStringFormat { get; set; } = "F2";

	/// <summary>
	/// Plot unit where applicable
	/// </summary>
	[Description("Plot unit where applicable")]
	[Category("3. Plotting")]
	public TestResultData.PlotUnit PlotUnit { get; set; } = TestResultData.PlotUnit.Milliseconds;

	/// <summary>
	/// Line tension with 0 for no bezier curves upto 255 for full bezier curve tension
	/// </summary>
	[Description("Line tension with 0 for no bezier curves upto 255 for full bezier curve tension")]
	[Category("3. Plotting")]
	public byte PlotLineTension { get; set; } = 100;

	/// <summary>
	/// Draw the line as steps
	/// </summary>
	[Description("Draw the line as steps")]
	[Category("3. Plotting")]
	public bool PlotSteppedLine { get; set; }

	/// <summary>
	/// Fill the area under the line
	/// </summary>
	[Description("Fill the area under the line")]
	[Category("3. Plotting")]
	public bool PlotFill { get; set; }

	/// <summary>
	/// Line color, "auto" lets the plot choose
	/// </summary>
	[Description("Line color, 'auto' lets the plot choose")]
	[Category("3. Plotting")]
	public string PlotBorderColor { get; set; } = "auto";

	/// <summary>
	/// Dash length of the line, 0 for a solid line
	/// </summary>
	[Description("Dash length of the line, 0 for a solid line")]
	[Category("3. Plotting")]
	public byte PlotBorderDashLength { get; set; }

	/// <summary>
	/// Gap length between dashes
	/// </summary>
	[Description("Gap length between dashes")]
	[Category("3. Plotting")]
	public byte PlotBorderDashGapLength { get; set; }

	/// <summary>
	/// What label to display for the Y axis.
	/// </summary>
	[Description("The label for the Y axis.")]
	[Category("3. Plotting")]
	public string? PlotLabelY { get; set; } = "Value";

	/// <summary>
	/// What label to display for the X axis.  If empty default value will be produced
	/// </summary>
	[Description("The label for the X axis.  If empty default value will be created")]
	[Category("3. Plotting")]
	public string? PlotLabelX { get; set; } = "";

	/// <summary>
	/// Shift point value by multiplication factor
	/// </summary>
	[Description("Shift point value by multiplication factor")]
	[Category("3. Plotting")]
	public double PlotMultFactor { get; set; } = 1;

	/// <summary>
	/// Internal unique id
	/// </summary>
	[Description("Internal unique id")]
	[Browsable(true)]
	[ReadOnly(true)]
	[Category("2. Advanced")]
	public string UId { get; set; } = NextTestUId();

	/// <summary>
	/// Internal unique id
	/// </summary>
	[Description("Internal unique id")]
	[Browsable(true)]
	[Category("2. Advanced")]
	[JsonIgnore]
	public string? UIdParent { get => IsRoot ? "<none>" : Parent?.UId; }

	/// <summary>
	/// How many times to repeat this test
	/// </summary>
	[Description("How often to repeat test, default is 1")]
	[Category("2. Advanced")]
	public int Repeat { get; set; } = 1;

	/// <summary>
	/// Performs the test while condition is true
	/// </summary>
	[Description("Formula determining if to continue repeating.  When 'true' and number of iterations is less than self.Repeat, iterations will continue. Evaluated before a test.  Can contain $() expression")]
	[Category("2. Advanced")]
	public string RepeatWhile { get; set; } = "";

	/// <summary>
	/// Performs the test until condition is true
	/// </summary>
	[Description("Formula determining if to continue repeating.  When 'true' and number of iterations is less than self.Repeat, iterations will continue. Evaluated after a test.  Can contain $() expression")]
	[Category("2. Advanced")]
	public string RepeatUntil { get; set; } = "";

	/// <summary>
	/// Continue overall test even if this tests fails
	/// </summary>
	[Description("Continue overall test even if test fails")]
	[Category("2. Advanced")]
	public bool ContinueOnFail { get; set; }

	/// <summary>
	/// True if this test, or any of its parents, continues on fail
	/// </summary>
	/// <returns></returns>
	public bool ContinueOnFailOrParent() => ContinueOnFail || (Parent?.ContinueOnFailOrParent() ?? false);

	/// <summary>
	/// Does this test run
	/// </summary>
	[Description("Test must be enabled to run")]
	[Category("1. General")]
	public bool Enabled { get; set; } = true;

	/// <summary>
	/// Added when running, set to true to succeed failing tests
	/// </summary>
	[Description("If true, test will pass when failing and vice versa")]
	[Category("2. Advanced")]
	public bool ShouldFail { get; set; }

	/// <summary>
	/// How many times to retry this test
	/// </summary>
	[Description("How many times to retry if test fails")]
	[Category("2. Advanced")]
	public int Retry { get; set; }

	/// <summary>
	/// Pause before a retry
	/// </summary>
	[Description("Pause in milliseconds before we try again")]
	[Category("2. Advanced")]
	public int RetryPauseMs { get; set; }

	/// <summary>
	/// Pause before the test starts
	/// </summary>
	[Description("Pause in milliseconds before test is run")]
	[Category("2. Advanced")]
	public int PreTestPauseMs { get; set; }

	/// <summary>
	/// Pause after the test is done
	/// </summary>
	[Description("Pause in milliseconds before test is run")]
	[Category("2. Advanced")]
	public int PostTestPauseMs { get; set; }

	/// <summary>
	/// Name of test
	/// </summary>
	[Description("Name of test")]
	[Category("1. General")]
	public string? Name { get; set; }

	/// <summary>
	/// Description of test
	/// </summary>
	[Description("Description of test")]
	[Category("1. General")]
	public string? Description { get; set; }

	/// <summary>
	/// Type of test - a TestBase object
	/// </summary>
	[Description("The class implementing the test")]
	[Category("1. General")]
	[DisplayName("($type)")]
	[JsonIgnore]
	public string _AQN { get => GetType().AssemblyQualifiedName; }


	/// <summary>
	/// Add logging in this test to parent result
	/// </summary>
	[Description("Add logs from this test to parent")]
	[Category("2. Advanced")]
	public bool AddLogsToParent { get; set; }

	/// <summary>
	/// Parent test group
	/// </summary>
	[Description("The parent test group")]
	[Browsable(false)]
	[JsonIgnore]
	public TestGroup? Parent { get; set; }

	/// <summary>
	/// The root test group
	/// </summary>
	[Description("The root test group")]
	[Browsable(false)]
	[JsonIgnore]
	public TestGroup Root => Parent?.Root ?? (this as TestGroup)!;

	/// <summary>
	/// Is this the top test group
	/// </summary>
	[Description("Is this test group the root?")]
	[Browsable(false)]
	[JsonIgnore]
	public bool IsRoot => Equals(Root);

	/// <summary>
	/// Where we put our results
	/// </summary>
	[Description("The results from the test")]
	[Browsable(false)]
	[JsonIgnore]
	public TestResult Result { get; set; }

	/// <summary>
	/// Where in hierarchy is this test
	/// </summary>
	[Description("The dept of this test in the hierarchy")]
	[Browsable(false)]
	[JsonIgnore]
	public int Dept => 1 + (Parent?.Dept ?? 0);

	/// <summary>
	/// The full name of this test, like Group 1.Sub Tests.Check test
	/// </summary>
	[Description("The full name of the test")]
	[Browsable(false)]
	[JsonIgnore]
	public string? FullName => Parent?.FullName + "." + Name;

	/// <summary>
	/// The full id of this test, like Group1.SubTests.CheckTest
	/// </summary>
	[Description("The full id of the test")]
	[Browsable(false)]
	[JsonIgnore]
	public string? FullId => (Parent != null ? Parent.Id + "." : "") + Id;

	/// <summary>
	/// Virtual in case we need to migitate communication to hardware
	/// </summary>
	[Browsable(false)]
	[JsonIgnore]
	public virtual bool MayDisconnect { get => false; }

	#endregion

	#region Abstract functions
	/// <summary>
	/// This is called once per attempt by InternalStart. A code other than Passed counts as a
	/// failure for retries, ShouldFail and ContinueOnFail.
	/// </summary>
	public abstract Task<TestReturnCode> Start();
	#endregion

	#region Parameters
	/// <summary>
	/// Parameters describing this test
	/// </summary>
	/// <returns></returns>
	public virtual Dictionary<string, object?> GetParameters() => new()
	{
		{ "Test Id", Id },
		{ "Test Result Id", Result.Id },
		{ "Test Class", Result.TestBaseClass ?? GetType().FullName }
	};
	#endregion

	#region Constructors and clone
	/// <summary>
	/// Constructor which also creates a new Result object
	/// </summary>
	/// <param name="description"></param>
	public TestBase(string description)
	{
		// Description is assigned before the logger and Result exist, so an override reached from
		// here must not depend on either of them.
		Description = description;
		// Manager.Instance and its LoggerFactory must be set up before any test is built. The
		// logger category is the concrete subclass type, not TestBase.
		logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
		// Result gets a reference back to this test. Clone replaces it so that copies do not share
		// one result.
		Result = new TestResult(this);
	}

	/// <summary>
	/// Clone implementation with new result
	/// </summary>
	/// <returns></returns>
	public virtual object Clone()
	{
		// MemberwiseClone is shallow. The clone shares the Head and Markup arrays, Settings,
		// Parent, the delegates and the logger. It also keeps the same UId, because the
		// initializer does not run again. Only Result is rebuilt below.
		var clone = (TestBase)MemberwiseClone();
		clone.Result = new TestResult(clone);
		return clone;
	}
	#endregion

	#region Utility functions
	/// <summary>
	/// Creates a new unique id
	/// </summary>
	/// <returns></returns>
	public static string NextTestUId() => Guid.NewGuid().ToString();

	/// <summary>
	/// Get a public properties type
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	[Description("Get a public property type")]
	public Type GetPropertyType(string name) => GetType().GetProperty(name)!.PropertyType;

	/// <summary>
	/// Set a public properties value
	/// </summary>
	/// <param name="name"></param>
	/// <param name="value"></param>
	[Description("Set a public property value")]
	public void SetPropertyValue(string name, object value)
	{
		try
		{
			GetType().GetProperty(name)!.SetValue(this, value);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unable to set field:{name}", name);
			throw;
		}
	}

	/// <summary>
	/// Add a point to a serie
	/// </summary>
	/// <param name="serie"></param>
	/// <param name="value"></param>
	[Description("Add point to a serie, using current timestamp")]
	public void AddPoint(string serie, double value) => AddPoint(serie, new TestResultPoint(value));

	/// <summary>
	/// Add a point to a serie, using x and y parameters
	/// </summary>
	/// <param name="serie"></param>
	/// <param name="x"></param>
	/// <param name="value"></param>
	[Description("Add point to serie, using x and y coordinates")]
	public void AddPoint(string serie, double x, double value) => AddPoint(serie, new DateTime((long)(x * 10000)), value);

	/// <summary>
	/// Add a point to a serie
	/// </summary>
	/// <param name="serie"></param>
	/// <param name="at"></param>
	/// <param name="value"></param>
	[Description("Add point to a serie, using timestamp and value")]
	public void AddPoint(string serie, DateTime at, double value) => AddPoint(serie, new TestResultPoint(at, value));

	/// <summary>
	/// Add a point to a serie
	/// </summary>
	/// <param name="serie"></param>
	/// <param name="p"></param>
	[Description("Add point to a serie, using TestResultPoint")]
	public void AddPoint(string serie, TestResultPoint p)
	{
		// The multiplier and offset are applied once here, before the point goes anywhere. For
		// example, with PlotMultFactor 2 and PlotAddFactor 1, a Y of 3 is stored as 7. The parent
		// gets 7 as well and applies its own factors on top, since it goes through this same
		// method.
		var p2 = new TestResultPoint(p.X, (p.Y * PlotMultFactor) + PlotAddFactor);

		// The parent gets the point first. If the parent also has AddPointsToParent set, the point
		// keeps climbing toward the root.
		if (AddPointsToParent && (Parent != null))
			Parent.AddPoint(serie, p2);

		Result.AddPoint(serie, p2);
	}
	#endregion

	#region Logging
	/// <summary>
	/// Log something to debug stream
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to debug stream")]
	public void LogDebug(string s) => logger.LogDebug("{msg}", s);

	/// <summary>
	/// Log something to info stream
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to info stream")]
	public void LogInfo(string s) => logger.LogInformation("{msg}", s);

	/// <summary>
	/// Log something to verbose stream
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to verbose stream")]
	public void LogVerbose(string s) => logger.LogInformation("{msg}", s);

	/// <summary>
	/// Log something to warning stream
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to warning stream")]
	public void LogWarning(string s) => logger.LogWarning("{msg}", s);

	/// <summary>
	/// Log something to error stream
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to error stream")]
	public void LogError(string s) => logger.LogError("{msg}", s);

	/// <summary>
	/// Add a log to the result
	/// </summary>
	/// <param name="s"></param>
	[Description("Log to result stream")]
	public void AddLog(string s)
	{
		Result.AddLog(s);

		if (AddLogsToParent && (Parent != null))
			Parent.AddLog(Name + ":" + s);
	}
	#endregion

	#region TestResult keys/values
	/// <summary>
	/// Add, or set, a key/value pair in Result.Results.
	/// </summary>
	/// <param name="key"></param>
	/// <param name="value"></param>
	[Description("Add key value pair to test results")]
	public void AddTestResult(string key, object value)
	{
		try
		{
			// A repeated key overwrites the last value. The array below keeps the full history.
			Result.Results[key] = value;

			// Create key + "Array" which is a list of all results we encounter while iterating
			if (Repeat > 1)
			{
				// The history list gets one entry per call, not one per iteration. Retries and
				// repeated calls within one run each add an entry. It exists only when Repeat is
				// greater than 1.
				var arrayKey = key + "Array";
				List<object> data;

				if (Result.Results.ContainsKey(arrayKey))
				{
					// If some other value is already stored under the "Array" key, this cast
					// throws. The error is logged and swallowed, but the plain value has already
					// been written above.
					data = (List<object>)Result.Results[arrayKey];
				}
				else
				{
					data = [];
					Result.Results[arrayKey] = data;
				}

				data.Add(value);
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unable to add key {key}={value}", key, value);
		}
	}
	#endregion

	#region Settings
	/// <summary>
	/// Get a test setting as string
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get setting as string. Will raise exception if it does not exist")]
	public string GetSettingString(string key) => (string)GetSetting(key) ?? throw new ArgumentException("Setting string " + Id + "." + key + " not found");

	/// <summary>
	/// Get a test setting as long
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	[Description("Get setting as long. Will raise exception if it does not exist")]
	public long GetSettingInt64(string key) => GetSettingLong(key);

	/// <summary>
	/// Get a test setting as long
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get setting as long. Will raise exception if it does not exist")]
	public long GetSettingLong(string key)
	{
		var o = GetSetting(key);

		// Convert.ToInt64 parses string values with the current culture and throws on overflow or
		// bad text.
		return (o != null) ? Convert.ToInt64(o) : throw new ArgumentException("Setting long " + Id + "." + key + " not found");
	}

	/// <summary>
	/// Get a test setting as double
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get setting as double. Will raise exception if it does not exist")]
	public double GetSettingDouble(string key)
	{
		var o = GetSetting(key);

		return (o != null) ? Convert.ToDouble(o) : throw new ArgumentException("Setting double " + Id + "." + key + " not found");
	}

	/// <summary>
	/// Get a test setting as object
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	[Description("Get setting as object.  Will return null if it does not exist")]
	public object? GetSetting(string key) => Settings.Get(key);
	#endregion

	#region TestResult info
	/// <summary>
	/// Get an object from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as string.  Will raise exception if not found")]
	public string GetTestResultString(string key) => (string)GetTestResult(key) ?? throw new ArgumentException("TestResult string " + Id + "." + key + " not found");

	/// <summary>
	/// Get a long from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as long.  Will raise exception if not found")]
	public long GetTestResultInt64(string key) => GetTestResultLong(key);

	/// <summary>
	/// Get a long from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as long.  Will raise exception if not found")]
	public long GetTestResultLong(string key)
	{
		var o = GetTestResult(key);

		return (o != null) ? Convert.ToInt64(o) : throw new ArgumentException("TestResult long " + Id + "." + key + " not found");
	}

	/// <summary>
	/// Get a boolean from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as bool.  Will raise exception if not found")]
	public bool GetTestResultBool(string key)
	{
		var o = GetTestResult(key);

		return (o != null) ? Convert.ToBoolean(o) : throw new ArgumentException("TestResult bool " + Id + "." + key + " not found");
	}

	/// <summary>
	/// Get a double from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as double.  Will raise exception if not found")]
	public double GetTestResultDouble(string key)
	{
		var o = GetTestResult(key);

		return (o != null) ? Convert.ToDouble(o) : throw new ArgumentException("TestResult double " + Id + "." + key + " not found");
	}

	/// <summary>
	/// Get an object from the result
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	[Description("Get test result as object.  Will return null if not found")]
	public object? GetTestResult(string key)
	{
		// A key that is present with a null value also reads as not found in the typed getters.
		if (Result.Results.ContainsKey(key))
		{
			return Result.Results[key];
		}

		logger.LogTrace("Test result {id}.{key} not found", Id, key);

		return null;
	}
	#endregion

	#region Test/TestGroup info
	/// <summary>
	/// Get a test by its id. 
	/// </summary>
	/// <param name="id"></param>
	/// <returns>>A null value is returned when test is not found</returns>
	[Description("Get test by id.  Will return null if not found")]
	public TestBase? GetTestById(string id)
	{
		// Only a group can search. A plain test has to go through Parent or Root.
		if (this is not TestGroup tg)
		{
			logger.LogWarning("TestBase is not TestGroup!.  Please use self.Parent.GetTestById() or self.Root.GetTestById()");
			return null;
		}

		var tests = new List<string?>();
		TestBase? test = null;

		// Every match overwrites the one before it, so with duplicate ids the last test visited is
		// returned. The list is there only to count the matches.
		tg.ForAll((tg, t) =>
		{
			if (t.Id == id)
			{
				test = t;
				tests.Add(t.Id);
			}
		});

		if (tests.Count > 1)
			logger.LogWarning("Found {count} tests with id:{id}.  Will return last test with id", tests.Count, id);

		return test;
	}
	#endregion

	#region Execute
	/// <summary>
	/// Start all tests.  No pre or post run functions are executed
	/// </summary>
	/// <returns></returns>
	internal async Task<TestReturnCode> InternalStart()
	{
		// Set initial return value
		Result.ReturnCode = TestReturnCode.Testing;

		// Info logging
		if (Silent)
			logger.LogDebug("Starting {name}", Name);
		else
			logger.LogInformation("Starting {name}", Name);

		// This is logged before the Enabled check, so disabled tests still show "Starting" and
		// "Skipping".
		AddLog("Starting");

		// Check if we are disabled
		if (!Enabled)
		{
			AddLog("Skipping");
			Result.ReturnCode = TestReturnCode.Skipped;
			return Result.ReturnCode;
		}

		// Pre stop
		if (!OnRun?.Invoke(this, TestRunPointOfOperation.BeforeTest) ?? false)
		{
			Result.ReturnCode = TestReturnCode.FailedUserAbort;
			_ = PostRun?.Invoke(this);
			return Result.ReturnCode;
		}

		// Pre run
		var preRunReturnCode = PreRun?.Invoke(this) ?? TestReturnCode.Passed;

		// A failed PreRun return code is passed back as it is, and Result.ReturnCode stays at
		// Testing.
		if (preRunReturnCode != TestReturnCode.Passed)
		{
			logger.LogError("PreRun failed");
			_ = PostRun?.Invoke(this);
			return preRunReturnCode;
		}

		// This correction is written back to the property, so it persists for later runs and
		// clones.
		if (Repeat < 1)
		{
			logger.LogWarning("Repeat < 1, will set to 1");
			Repeat = 1;
		}

		// Might be more than 1
		var ultimateReturnCode = TestReturnCode.Passed;
		// With more than one iteration, OnRun BeforeTest is invoked again inside the loop. The
		// first iteration then sees it twice.
		var many = Repeat > 1;

		for (var i = 0; i < Repeat; i++)
		{
			// Iterations is zero-based and holds the index of the current pass, not a count of
			// completed passes.
			Result.Iterations = i;

			// RepeatWhile is checked before every iteration, including the first. It can therefore
			// stop the test before Start is ever called.
			if (!string.IsNullOrEmpty(RepeatWhile) && !await ConditionEvaluator.Evaluate<bool>(RepeatWhile, this))
			{
				AddLog("RepeatWhile condition ('" + RepeatWhile + "')==false.  Will bail.");
				break;
			}

			// Invoked before start if we are running many times
			if (many)
			{
				if (!OnRun?.Invoke(this, TestRunPointOfOperation.BeforeTest) ?? false)
				{
					Result.ReturnCode = TestReturnCode.FailedUserAbort;
					_ = PostRun?.Invoke(this);
					return Result.ReturnCode;
				}

				AddLog("Iteration " + (i + 1));
			}

			// Retries counts attempts in the inner loop and is corrected after it.
			Result.Retries = 0;

			while (true)
			{
				// BeforeTest is raised again for every retry, but not for the first attempt of an
				// iteration.
				if (Result.Retries > 0)
				{
					if (!OnRun?.Invoke(this, TestRunPointOfOperation.BeforeTest) ?? false)
					{
						Result.ReturnCode = TestReturnCode.FailedUserAbort;
						_ = PostRun?.Invoke(this);
						return Result.ReturnCode;
					}

					AddLog("Retry " + Result.Retries + " of possible " + Retry);

					if (RetryPauseMs > 0)
					{
						AddLog("RetryPauseMs " + RetryPauseMs);
						if (RetryPauseMs > 0)
							Task.Delay(RetryPauseMs).Wait();
					}
				}

				if (PreTestPauseMs > 0)
				{
					AddLog("PreTestPauseMs " + PreTestPauseMs);
					if (PreTestPauseMs > 0)
						Task.Delay(PreTestPauseMs).Wait();
				}

				Result.ReturnCode = await Start();

				Result.PeripheralId = Result.PeripheralId;

				var shouldFail = ShouldFail;

				// The result is inverted. Any code other than Passed becomes Passed, including
				// non-abort failures from Start, and Passed becomes Failed.
				if (shouldFail && Result.ReturnCode != TestReturnCode.Passed)
				{
					Result.ReturnCode = TestReturnCode.Passed;
				}
				else if (shouldFail && Result.ReturnCode == TestReturnCode.Passed)
				{
					Result.ReturnCode = TestReturnCode.Failed;
				}

				// The variable under test receives the code after the inversion, not the raw
				// result of Start.
				if (Result.VariableUnderTest is TestReturnCodeVariableUnderTest tveut)
				{
					tveut.Actual = Result.ReturnCode;
				}

				if (PostTestPauseMs > 0)
				{
					AddLog("PostTestPauseMs " + PostTestPauseMs);
					Task.Delay(PostTestPauseMs).Wait();
				}

				// The abort check comes after the post pause, so the pause is always served before
				// an abort.
				if (!OnRun?.Invoke(this, TestRunPointOfOperation.AfterTest) ?? false)
				{
					Result.ReturnCode = TestReturnCode.FailedUserAbort;
					_ = PostRun?.Invoke(this);
					return Result.ReturnCode;
				}

				// Retries counts attempts here, including the first. A test passing on its first
				// try reaches 1, so the message says "no retries".
				Result.Retries++;
				if (Result.ReturnCode == TestReturnCode.Passed)
				{
					if (Result.Retries > 1)
					{
						AddLog("Success, " + Result.Retries + " retry/retries");
					}
					else
					{
						AddLog("Success, no retries");
					}

					break;
				}

				// Retry is the number of extra attempts. For example, Retry = 2 allows at most 3
				// calls to Start.
				if (Result.Retries > Retry)
				{
					break;
				}
			}

			// Collect "bail" information
			if (Result.ReturnCode != TestReturnCode.Passed)
			{
				// The failing code of an iteration is kept even if a later iteration passes. The
				// final return then prefers it over the last result.
				ultimateReturnCode = Result.ReturnCode;
			}

			// This turns the attempt count into a retry count. For example, 3 attempts leave
			// Retries at 2, and a pass on the first try leaves 0.
			Result.Retries--;

			// If we are not successful then we bail
			if (Result.ReturnCode != TestReturnCode.Passed && !ContinueOnFail)
			{
				return Result.ReturnCode;
			}

			if (!many)
			{
				AddLog("Done");
			}
			else
			{
				AddLog("Iteration " + (i + 1) + " done");
			}

			// PostRun runs once per iteration that was not abandoned. A failure replaces
			// Result.ReturnCode, but it does not feed ultimateReturnCode.
			if (PostRun != null)
			{
				var e = PostRun(this);
				if (e != TestReturnCode.Passed)
				{
					logger.LogWarning("PostRun failed");
					Result.ReturnCode = e;
				}
			}

			// RepeatUntil is checked after an iteration. It can only cut the run short and never
			// extends it past Repeat.
			if (!string.IsNullOrEmpty(RepeatUntil) && await ConditionEvaluator.Evaluate<bool>(RepeatUntil, this))
			{
				AddLog("RepeatUntil condition ('" + RepeatUntil + "')==true.  Will bail.");
				break;
			}
		}

		// Always the ultimate?
		if (ultimateReturnCode != TestReturnCode.Passed)
		{
			// A failure from any iteration wins over a later pass.
			return ultimateReturnCode;
		}

		// Alternatively the last result
		return Result.ReturnCode;
	}
	#endregion

	#region Helper
	/// <summary>
	/// Get the markup of a test
	/// </summary>
	/// <param name="Markup">String markup to be parsed</param>
	/// <param name="test">Test used when evaluating references to tests in markup</param>
	/// <param name="includeDiv">If true, run the resulting markup in a <div>...</div></param>
	/// <returns>XML of parsed markup</returns>
	public static async Task<XElement> GetMarkup(string[] Markup, TestBase test, bool includeDiv = true)
	{
		var sb = new StringBuilder();

		foreach (var m in Markup)
		{
			// Each line is evaluated on its own for single-line $() expressions. Only after that
			// are the joined lines scanned for <$ ... $> blocks, which may span lines.
			var s = await ConditionEvaluator.EvaluateStringLine(m, test);

			sb.AppendLine(s);
		}

		var s2 = await ConditionEvaluator.EvaluateStringBlocks(sb.ToString(), test);

		// XElement.Parse needs exactly one root element. With includeDiv false, the converted
		// markup must supply that root itself, or parsing throws.
		return XElement.Parse((includeDiv ? "<div>" : "") + MarkupHelper.ConvertToXHtml(s2) + (includeDiv ? "</div>" : ""));
	}
	#endregion
}
#endregion
