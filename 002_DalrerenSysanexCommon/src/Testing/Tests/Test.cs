namespace Dalreren.Sysanex.Common.Testing.Tests;

/// <summary>
/// A single test, the leaf of a TestGroup. Its outcome is set on Result by the caller (or by
/// PreRun/PostRun); its own Start does no work and reports Passed.
/// </summary>
public class Test : TestBase
{
    public Test() : this(null)
    {
    }

    public Test(string? description) : base(description ?? "Test")
    {
    }

    public override Task<TestReturnCode> Start() => Task.FromResult(TestReturnCode.Passed);
}
