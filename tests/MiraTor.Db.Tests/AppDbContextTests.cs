/*
 * Checks that an SQLite file created from AppDbContext keeps a peripheral and a test suite result
 * with its two test results, written through SysaNexStorageBroker and read back later. Three
 * contexts share one set of options: one creates the schema, one backs the broker's writes, and a
 * fresh one reads, so the assertions see only what reached the file.
 */
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Testing;
using Microsoft.EntityFrameworkCore;
using MiraTor.Db;
using Xunit;

namespace MiraTor.Db.Tests;

public class AppDbContextTests
{
    [Fact]
    public async Task A_new_database_stores_and_reads_back_a_device_and_a_field_test_suite_with_its_results()
    {
        // A new temporary folder on every run means no database exists yet, so EnsureCreated
        // returning true shows the schema was built by this test.
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MiraTor.db");
        var options = new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={file}").Options;
        using (var context = new AppDbContext(options))
            Assert.True(context.Database.EnsureCreated());

        // The broker gets its own context because the one that created the schema has already been
        // disposed.
        var broker = new SysaNexStorageBroker(new AppDbContext(options));
        var peripheral = new Peripheral { Id = "P-1", DisplayName = "Knee 42", Type = "Rheo3", PinCode = "123456" };
        await broker.InsertPeripheralAsync(peripheral);
        var suite = new TestSuiteResult { Id = "S-1", Name = "Field update", PeripheralId = "P-1", ReturnCode = TestReturnCode.Passed };
        suite.TestResults.Add(new TestResult { Id = "R-1", TestName = "Update firmware", TestSuiteResultId = "S-1", PeripheralId = "P-1", ReturnCode = TestReturnCode.Passed });
        // R-2 sets no PeripheralId or ReturnCode and points at R-1 through ParentId, so the
        // read-back checks that the parent link survives storage.
        suite.TestResults.Add(new TestResult { Id = "R-2", TestName = "Validate", TestSuiteResultId = "S-1", ParentId = "R-1", SiblingIndex = 1 });
        // The suite goes in before its results, which refer to it through TestSuiteResultId "S-1".
        await broker.InsertTestSuiteResultAsync(suite);
        await broker.InsertTestResultsAsync(suite.TestResults.ToList());

        // A third context reads, so none of the answers come from entities the writing context
        // still tracks.
        using var reader = new AppDbContext(options);
        Assert.Equal("Knee 42", reader.Peripherals.Single(p => p.Id == "P-1").DisplayName);
        var stored = reader.TestSuiteResults.Include(s => s.TestResults).Single();
        Assert.Equal(("Field update", TestReturnCode.Passed), (stored.Name, stored.ReturnCode));
        // R-1 leaves SiblingIndex at its default and R-2 sets 1, so ascending order puts "Update
        // firmware" first.
        Assert.Equal(["Update firmware", "Validate"], stored.TestResults.OrderBy(r => r.SiblingIndex).Select(r => r.TestName));
        Assert.Equal("R-1", stored.TestResults.Single(r => r.Id == "R-2").ParentId);
    }
}
