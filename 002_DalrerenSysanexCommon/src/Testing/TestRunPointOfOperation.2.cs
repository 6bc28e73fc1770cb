/*
 * The point in a test run something applies to: before, during or after the test.
 */
namespace Dalreren.Sysanex.Common.Testing;

public enum TestRunPointOfOperation
{
    BeforeTest,
    DuringTest,
    AfterTest
}
