/*
 * Tracks a three-step field update run (find, update, verify a peripheral) as a tree of test
 * results and saves it as stored results plus an HTML report. A single lazily created instance
 * holds the root group, the step tests keyed by id, and a peripheral id shared across calls.
 * Callers mark steps through the Reset, Start, Skip, Fail and Complete methods, which all funnel
 * into Test; the first such call builds the tests. On Windows builds each state change also moves
 * a stored log-line cursor, and a failure attaches the log lines written since the previous
 * change. SaveResultsAsync persists everything and then clears the state.
 */
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Testing;
using Dalreren.Sysanex.Common.Testing.TestGroups;
using Dalreren.Sysanex.Common.Testing.Tests;
using PelteMex.Brokers.Storages;
using PelteMex.Services.Foundations.Clients;
using PelteMex.Services.Foundations.Users;

namespace PelteMex.Utils;

public sealed class FieldUpdateTestGroup
{
    /// <summary>
    /// Lazy&lt;T&gt; builds the instance on the first access of Instance. Because the constructor
    /// resolves the logger from the app's service provider, Instance must not be touched before the
    /// MAUI application exists.
    /// </summary>
    private static readonly Lazy<FieldUpdateTestGroup> instance = new(() => new FieldUpdateTestGroup());
    private readonly ILoggingBroker<FieldUpdateTestGroup> logger;
    public static FieldUpdateTestGroup Instance => instance.Value;
    private FieldUpdateTestGroup() 
    {
        logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<FieldUpdateTestGroup>>();
    }

    private string PeripheralId { set; get; }
    private TestGroup Root { get; set; } = new();
    private Dictionary<string, Test> Tests { get; set; } = [];

    private string FieldUpdateTest { get; } = "FieldUpdateTest";
    public string FindPeripheralTest { get; } = "FindPeripheralTest";
    public string UpdatePeripheralTest { get; } = "UpdatePeripheralTest";
    public string VerifyPeripheralTest { get; } = "VerifyPeripheralTest";

    /// <summary>
    /// Uses Dictionary.Add, so calling it again while the tests are still present throws on the
    /// duplicate keys. Test calls it only when the dictionary is empty, and Cleanup empties it
    /// after a save. Each step starts as NotRun, with Complete as both expected bounds. The final
    /// UpdateLogPosition records the current log length without attaching anything, so later
    /// failures collect only lines written after setup.
    /// </summary>
    public void SetUpTests()
    {
        Root = new TestGroup { Id = FieldUpdateTest, Name = "Field Update", Description = "Update bionic peripheral to latest firmware via field update" };
        Tests.Add(FindPeripheralTest, new Test { Id = FindPeripheralTest, Name = "Find Bionic Peripheral", Description = "Find and confirm that bionic peripheral can be connected to" });
        Tests.Add(UpdatePeripheralTest, new Test { Id = UpdatePeripheralTest, Name = "Update Bionic Peripheral", Description = "Update bionic peripheral to latest firmware" });
        Tests.Add(VerifyPeripheralTest, new Test { Id = VerifyPeripheralTest, Name = "Verify Bionic Peripheral", Description = "Verify bionic peripheral has been updated" });

        DateTime now = DateTime.UtcNow;
        foreach (var test in Tests.Values)
        {
            test.Result.Id = Guid.NewGuid().ToString();
            test.Result.Created = now;
            test.Result.VutActual = TestReturnCode.NotRun.ToString();
            test.Result.VariableUnderTest.Actual = TestReturnCode.NotRun.ToString();
            test.Result.VutExpectedMax = TestReturnCode.Complete.ToString();
            test.Result.VutExpectedMin = TestReturnCode.Complete.ToString();
            test.Result.ReturnCode = TestReturnCode.NotRun;
        }
        Root.Result.Id = Guid.NewGuid().ToString();
        Root.Result.Created = now;
        Root.Result.VutExpectedMax = TestReturnCode.Complete.ToString();
        Root.Result.VutExpectedMin = TestReturnCode.Complete.ToString();
        UpdateLogPosition(Root);
    }
    private void Cleanup()
    {
        PeripheralId = null!;
        Tests.Clear();
        Root = new();
    }

    public void ResetTest(string nameOfTest, string? peripheralId = null)
    {
        Test(TestReturnCode.NotRun, nameOfTest, peripheralId);
    }
    public void StartTest(string nameOfTest, string? peripheralId = null)
    {
        Test(TestReturnCode.Running, nameOfTest, peripheralId);
    }
    public void SkipTest(string nameOfTest, string? peripheralId = null)
    {
        Test(TestReturnCode.Skipped, nameOfTest, peripheralId);
    }
    public void FailTest(string nameOfTest, string? peripheralId = null)
    {
        Test(TestReturnCode.Fail, nameOfTest, peripheralId);
    }
    public void CompleteTest(string nameOfTest, string? peripheralId = null)
    {
        Test(TestReturnCode.Complete, nameOfTest, peripheralId);
    }

    /// <summary>
    /// Each call overwrites the shared PeripheralId, so a call without one resets it to null. That
    /// value is what SaveResultsAsync later stamps on every result. An unknown nameOfTest throws
    /// KeyNotFoundException.
    /// </summary>
    private void Test(TestReturnCode testReturnCode, string nameOfTest, string? peripheralId = null)
    {
        if (Tests.Count == 0) SetUpTests();

        PeripheralId = peripheralId!;
        Test test = Tests[nameOfTest];
        test.Result.Created = DateTime.UtcNow;
        test.Result.ReturnCode = testReturnCode;
        test.Result.VutActual = testReturnCode.ToString();
        test.Result.VariableUnderTest.Actual = testReturnCode.ToString();
        test.Result.PeripheralId = PeripheralId;
        // Only a failure attaches log lines to the step. Other states just advance the cursor, so
        // their lines are not attached to a later failure.
        if (testReturnCode == TestReturnCode.Fail)
            UpdateLogPosition(test, true);
        else
            UpdateLogPosition(test);
    }

    /// <summary>
    /// No setup happens here, so calling this or ClearResultsFromTest before any state change
    /// throws KeyNotFoundException. A repeated key overwrites the earlier value.
    /// </summary>
    public void AddResultToTest(string nameOfTest, string key, object value)
    {
        Tests[nameOfTest].Result.Results[key] = value;
    }
    public void ClearResultsFromTest(string nameOfTest)
    {
        Tests[nameOfTest].Result.Results.Clear();
    }

    /// <summary>
    /// Calls to this method are compiled only when the WINDOWS symbol is defined. On other builds
    /// they are removed, so no log lines are attached and LastLogLine never moves.
    /// </summary>
    [Conditional("WINDOWS")]
    private static void UpdateLogPosition(TestBase test, bool includeInTest = false)
    {
        // GetTempFileName creates an empty file; the log is copied beside it under a longer name
        // and read from that copy. Both files are deleted in the finally block. A missing log file
        // makes File.Copy throw out to the caller.
        var tempName = Path.GetTempFileName();
        var tempLogPath = tempName + "_field_update_log.txt";
        string[] fileLines;
        try
        {
            File.Copy(AppSettings.LogFilePath, tempLogPath);
            fileLines = File.ReadAllLines(tempLogPath);
        }
        finally
        {
            File.Delete(tempLogPath);
            File.Delete(tempName);
        }
        if (includeInTest)
        {
            // Worked example: with LastLogLine at 120 and a 135-line log, lines at indexes 120 to
            // 134 are attached and the cursor becomes 135. If the stored cursor is past the end,
            // nothing is attached.
            for (int i = AppSettings.Default.LastLogLine; i < fileLines.Length; i++)
            {
                test.AddLog(fileLines[i]);
            }
        }
        AppSettings.Default.LastLogLine = fileLines.Length;
    }

    /// <summary>
    /// Returns without saving when no step has been recorded. On success the state is cleared by
    /// Cleanup; on any exception the error is logged and the state is kept.
    /// </summary>
    public async Task SaveResultsAsync()
    {
        if (Tests.Count == 0) return;
        try
        {
            IStorageBroker storageBroker = IPlatformApplication.Current!.Services.GetRequiredService<IStorageBroker>();
            IUserService userService = IPlatformApplication.Current!.Services.GetRequiredService<IUserService>();
            IClientService clientService = IPlatformApplication.Current!.Services.GetRequiredService<IClientService>();
            
            User currentUser = await userService.GetCurrentUserAsync();
            Client client = await clientService.GetCurrentClientAsync();
            
            Document doc = new TestResults()
            {
                Id = Guid.NewGuid().ToString(),
                Created = Root.Result.Created,
                Modified = Root.Result.Created,
                AuthorId = currentUser.Id,
                PeripheralId = PeripheralId,
                ClientId = client.Id,
                Name = Root.Name,
                Comment = $"{Root.Result.ReturnCode}",
                MimeType = "text/html",
            };

            List<TestResult> testResults = [];
            // PrepareForDatabase is given the document id, tying each step result to the report
            // document. Each test is also added under Root, so the HTML report includes it.
            foreach (var test in Tests.Values)
            {
                test.Result.PeripheralId = PeripheralId;
                test.Result.ClientId = client.Id;
                test.Result.PrepareForDatabase(doc.Id);
                Root.Tests.Add(test);
                testResults.Add(test.Result);
            }
            // The run counts as Complete only if every step is Complete or Skipped. For example,
            // Complete, Skipped and NotRun gives Fail.
            TestReturnCode rootTestReturnCode = Tests.Values.All(t => t.Result.ReturnCode == TestReturnCode.Complete || t.Result.ReturnCode == TestReturnCode.Skipped) ? TestReturnCode.Complete : TestReturnCode.Fail;
            Root.Result.PrepareForDatabase(doc.Id);
            Root.Result.ReturnCode = rootTestReturnCode;
            Root.Result.VutActual = rootTestReturnCode.ToString();
            Root.Result.VariableUnderTest.Actual = rootTestReturnCode.ToString();
            Root.Result.PeripheralId = PeripheralId;

            testResults.Add(Root.Result);

            // Results are inserted before the document. The HTML is rendered after the root's
            // outcome has been set, so the report shows the computed status.
            await storageBroker.InsertTestResultsAsync(testResults);

            doc.Content = System.Text.Encoding.UTF8.GetBytes(Root.Result.ToHtmlString(AppSettings.GetHtmlHeaders()));
            await storageBroker.InsertDocumentAsync(doc);

            // The report file is written from the document as read back from storage, not from the
            // bytes just built. If that read returns null, no file is written. A later save on the
            // same day overwrites the same file.
            Document? downloadedDoc = await storageBroker.SelectDocumentByIdAsync(doc.Id);

            if (downloadedDoc is not null)
            {
                Directory.CreateDirectory(AppSettings.ReportFolder);
                File.WriteAllBytes(AppSettings.ReportFilePath, downloadedDoc.Content);
            }

            Cleanup();
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Error saving test results");
        }
    }
}
