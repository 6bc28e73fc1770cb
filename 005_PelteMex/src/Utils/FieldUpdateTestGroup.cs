/*
 * Tracks a field firmware update as one test group with three steps: find, update and verify the
 * peripheral. Each step's state changes are recorded, and the whole run is saved to storage at the
 * end. A single shared instance holds the step dictionary, the root group and the last peripheral
 * id. Any state call sets the steps up lazily if none exist. SaveResultsAsync writes the suite
 * and, only when both writes succeed, clears everything so the next run starts fresh. On builds
 * that define WINDOWS, the persisted LastLogLine setting marks how far the log has been consumed,
 * so a failed step can attach just the log lines written since then.
 */
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Testing;
using Dalreren.Sysanex.Common.Testing.TestGroups;
using Dalreren.Sysanex.Common.Testing.Tests;
using PelteMex.Brokers.Storages;
using PelteMex.Services.Foundations.Clients;
using PelteMex.Services.Foundations.Users;
using System.Diagnostics;

namespace PelteMex.Utils;

public sealed class FieldUpdateTestGroup
{
    private readonly ILoggingBroker<FieldUpdateTestGroup> logger;
    /// <summary>
    /// The constructor resolves the logger from the app's service provider, so Instance must not be
    /// touched before the platform application and its services exist.
    /// </summary>
    private static readonly Lazy<FieldUpdateTestGroup> instance =
        new Lazy<FieldUpdateTestGroup>(() => new FieldUpdateTestGroup());
    public static FieldUpdateTestGroup Instance => instance.Value;
    /// <summary>
    /// Overwritten by every state call, including with null, so the id passed to the most recent
    /// call is the one saved.
    /// </summary>
    private string PeripheralId { get; set; } = null!;
    private TestGroup Root { get; set; } = new TestGroup();
    private Dictionary<string, Test> Tests { get; set; } = new Dictionary<string, Test>();
    private string FieldUpdateTest { get; } = nameof(FieldUpdateTest);
    public string FindPeripheralTest { get; } = nameof(FindPeripheralTest);
    public string UpdatePeripheralTest { get; } = nameof(UpdatePeripheralTest);
    public string VerifyPeripheralTest { get; } = nameof(VerifyPeripheralTest);

    private FieldUpdateTestGroup()
    {
        logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<FieldUpdateTestGroup>>();
    }

    /// <summary>
    /// Builds the root group and its three steps, with each step both registered in Tests and added
    /// to Root.Tests. Every result starts at Reset, with Complete as both expected minimum and
    /// maximum.
    /// </summary>
    public void SetUpTests()
    {
        Root = new TestGroup
        {
            Id = FieldUpdateTest,
            Name = $"Field Update",
            Description = $@"Update bionic peripheral to latest firmware via field update"
        };
        // Dictionary.Add throws on a duplicate key, so calling SetUpTests again before Cleanup
        // throws; Test only calls it when Tests is empty.
        Tests.Add(FindPeripheralTest, new Test
        {
            Id = FindPeripheralTest,
            Name = $@"Find Bionic Peripheral",
            Description = $@"Find and confirm that bionic peripheral can be connected to",
            Parent = Root
        });
        Root.Tests.Add(Tests[FindPeripheralTest]);
        Tests.Add(UpdatePeripheralTest, new Test
        {
            Id = UpdatePeripheralTest,
            Name = $@"Update Bionic Peripheral",
            Description = $@"Update bionic peripheral to latest firmware",
            Parent = Root
        });
        Root.Tests.Add(Tests[UpdatePeripheralTest]);
        Tests.Add(VerifyPeripheralTest, new Test
        {
            Id = VerifyPeripheralTest,
            Name = $@"Verify Bionic Peripheral",
            Description = $@"Verify bionic peripheral has been updated",
            Parent = Root
        });
        Root.Tests.Add(Tests[VerifyPeripheralTest]);
        // One timestamp is shared so all initial results carry the same creation time.
        DateTime now = DateTime.UtcNow;

        foreach (Test test in Tests.Values)
        {
            test.Result.Id = Guid.NewGuid().ToString();
            test.Result.Created = now;
            test.Result.VutActual = TestReturnCode.Reset.ToString();
            test.Result.VariableUnderTest.Actual = TestReturnCode.Reset.ToString();
            test.Result.VutExpectedMax = TestReturnCode.Complete.ToString();
            test.Result.VutExpectedMin = TestReturnCode.Complete.ToString();
            test.Result.ReturnCode = TestReturnCode.Reset;
        }

        Root.Result.Id = Guid.NewGuid().ToString();
        Root.Result.Created = now;
        Root.Result.VutExpectedMax = TestReturnCode.Complete.ToString();
        Root.Result.VutExpectedMin = TestReturnCode.Complete.ToString();

        // Moves the log marker to the current end of the log, so a later failure attaches only
        // lines written during this run.
        UpdateLogPosition(Root, false);
    }

    private void Cleanup()
    {
        // Leaving Tests empty makes the next state call rebuild the steps through SetUpTests.
        PeripheralId = null!;
        Tests.Clear();
        Root = new TestGroup();
    }

    public void ResetTest(string nameOfTest, string? peripheralId = null!) =>
        Test(TestReturnCode.Reset, nameOfTest, peripheralId);

    public void StartTest(string nameOfTest, string? peripheralId = null!) =>
        Test(TestReturnCode.Start, nameOfTest, peripheralId);

    public void SkipTest(string nameOfTest, string? peripheralId = null!) =>
        Test(TestReturnCode.Skip, nameOfTest, peripheralId);

    public void FailTest(string nameOfTest, string? peripheralId = null!) =>
        Test(TestReturnCode.Failed, nameOfTest, peripheralId);

    public void CompleteTest(string nameOfTest, string? peripheralId = null!) =>
        Test(TestReturnCode.Complete, nameOfTest, peripheralId);

    /// <summary>
    /// Stamps the named step with the new code and current time. An unknown name throws
    /// KeyNotFoundException after any lazy set-up has run.
    /// </summary>
    private void Test(TestReturnCode testReturnCode, string nameOfTest, string? peripheralId = null!)
    {
        if (Tests.Count == 0) SetUpTests();
        PeripheralId = peripheralId!;
        Test test = Tests[nameOfTest];
        test.Result.Created = DateTime.UtcNow;
        test.Result.ReturnCode = testReturnCode;
        test.Result.VutActual = testReturnCode.ToString();
        test.Result.VariableUnderTest.Actual = testReturnCode.ToString();
        test.Result.PeripheralId = PeripheralId;

        // Only a failure copies the new log lines into the step; every other code just advances
        // the marker.
        if (testReturnCode is TestReturnCode.Failed)
        {
            UpdateLogPosition(test, true);
            return;
        }

        UpdateLogPosition(test, false);
    }

    /// <summary>
    /// Unlike the state methods, this does no lazy set-up, so it throws KeyNotFoundException when
    /// the steps are not yet built or the name is unknown.
    /// </summary>
    public void AddResultToTest(string nameOfTest, string key, object value) =>
        Tests[nameOfTest].Result.Results!
            .AddOrReplace(key, value);

    public void ClearResultsFromTest(string nameOfTest) =>
        Tests[nameOfTest].Result.Results?.Clear();

    /// <summary>
    /// Calls to a Conditional method are dropped at compile time unless WINDOWS is defined, so on
    /// other targets the marker never moves and no log lines are attached.
    /// </summary>
    [Conditional("WINDOWS")]
    private static void UpdateLogPosition(TestBase test, bool includeInTest)
    {
        // GetTempFileName creates an empty file, and lines are read from a copy instead of from
        // the log itself; the finally block deletes both, even when the copy fails.
        string tempName = Path.GetTempFileName();
        string copyName = string.Concat(tempName, "_field_update_log.txt");
        string[] logEntries;

        try
        {
            File.Copy(AppSettings.LogFilePath, copyName);
            logEntries = File.ReadAllLines(copyName);
        }
        finally
        {
            File.Delete(copyName);
            File.Delete(tempName);
        }

        if (includeInTest)
        {
            for (int index = AppSettings.Default.LastLogLine; index < logEntries.Length; index++)
                test.AddLog(logEntries[index]);
        }

        AppSettings.Default.LastLogLine = logEntries.Length;
    }

    public async Task SaveResultsAsync()
    {
        // Nothing is saved when no run has been set up or the last one was already saved.
        if (Tests.Count == 0) return;

        try
        {
            IStorageBroker storageBroker = IPlatformApplication.Current!.Services.GetRequiredService<IStorageBroker>();
            IUserService userService = IPlatformApplication.Current!.Services.GetRequiredService<IUserService>();
            IClientService clientService = IPlatformApplication.Current!.Services.GetRequiredService<IClientService>();

            var currentUser = await userService.GetCurrentUserAsync();
            var currentClient = await clientService.GetCurrentClientAsync();

            TestSuiteResult testSuiteResult = new()
            {
                Id = Guid.NewGuid().ToString(),
                Name = Root.Name,
                Created = Root.Result.Created,
                PeripheralId = PeripheralId,
                AuthorId = currentUser.Id,
                ClientId = currentClient.Id
            };

            // The overall code takes the first match in this order: any Failed step gives Failed,
            // any step still at Reset gives Reset, a skipped verify step gives Skip, and otherwise
            // Complete.
            TestReturnCode returnCode = TestReturnCode.Complete;

            if (Tests.Values.Any(test => test.Result.ReturnCode is TestReturnCode.Failed))
                returnCode = TestReturnCode.Failed;
            else
            if (Tests.Values.Any(test => test.Result.ReturnCode is TestReturnCode.Reset))
                returnCode = TestReturnCode.Reset;
            else
            if (Tests[VerifyPeripheralTest].Result.ReturnCode is TestReturnCode.Skip)
                returnCode = TestReturnCode.Skip;

            Root.Result.PeripheralId = PeripheralId;
            Root.Result.ReturnCode = returnCode;
            // The root is added first, with no parent, so each step can then be recorded beneath
            // it.
            testSuiteResult.AddTestResult(null!, Root);

            foreach (Test test in Tests.Values)
                testSuiteResult.AddTestResult(Root, test);

            await storageBroker.InsertTestSuiteResultAsync(testSuiteResult);
            await storageBroker.InsertTestResultsAsync(testSuiteResult.TestResults.ToList());
            // Cleanup runs only after both inserts succeed; if one throws, the state is kept and
            // only logged, so a later call can try the save again.
            Cleanup();
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Error saving test results");
        }
    }
}
