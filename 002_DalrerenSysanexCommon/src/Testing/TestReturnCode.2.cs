/*
 * Test outcomes: Passed is 0, and the failure, skip and running states follow implicitly from 1.
 */
namespace Dalreren.Sysanex.Common.Testing;

public enum TestReturnCode
{
    Passed = 0,
    Failed,
    FailedLostConnection,
    FailedUserAbort,
    Skipped,
    NotTested,
    Testing
}
