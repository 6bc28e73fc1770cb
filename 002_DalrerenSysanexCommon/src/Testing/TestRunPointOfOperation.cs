/*
 * When a step runs relative to a test; AfterTest takes the implicit value 2.
 */
namespace Dalreren.Sysanex.Common.Testing;

public enum TestRunPointOfOperation
{
    BeforeTest = 0,
    DuringTest = 1,
    AfterTest
}
