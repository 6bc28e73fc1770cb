/*
 * Gathers the results of one test tree run into a suite record. AddTestResult is called once per
 * test: it refreshes the test's result from its root settings, copies suite identity from the root
 * test's result, links each child result to its parent's result, and appends every result to
 * TestResults.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing.TestGroups;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Testing;

public class TestSuiteResult : BaseModel
{
    public string? Name { get; set; }

    public string? AuthorId { get; set; }

    public string? ClientId { get; set; }

    public string? PeripheralId { get; set; }

    public string? RootId { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter<TestReturnCode>))]
    public TestReturnCode ReturnCode { get; set; }

    [JsonIgnore] public virtual User? Author { get; set; }

    [JsonIgnore] public virtual Client? Client { get; set; }

    [JsonIgnore] public virtual Peripheral? Peripheral { get; set; }

    public void AddTestResult(TestGroup? parent, TestBase test)
    {
        // Runs first so that PeripheralId from the root settings is filled before the suite copies
        // it.
        test.Result.ApplyRootTestResultData();

        if (parent == null)
        {
            RootId = test.Result.Id;
            Name = test.Name;
            AuthorId = Manager.Instance.CurrentUser?.Id;
            PeripheralId = test.Result.PeripheralId;
            // Copied when the root is added; this method does not update it afterwards.
            ReturnCode = test.Result.ReturnCode;
        }
        else
        {
            // The parent's result id and the suite Id are copied as they are, so both should be
            // set before children are added.
            test.Result.ParentId = parent.Result.Id!;
            test.Result.Parent = parent.Result;
        }

        test.Result.ClientId = ClientId;
        test.Result.TestSuiteResultId = Id!;
        // A root result gets 0; a child gets its position in its parent's Tests.
        test.Result.SiblingIndex = parent?.Tests.IndexOf(test) ?? 0;
        TestResults.Add(test.Result);

    }
    public TestSuiteResult()
    {

    }
    [JsonIgnore]
    public virtual ICollection<TestResult> TestResults { get; set; } = new List<TestResult>();
}
