namespace Dalreren.Sysanex.Common.Testing;

public enum TestReturnCode
{
    /// <summary>
    /// Passed is 0 and every other code is non-zero, for example Skipped = 4.
    /// </summary>
    Passed = 0,
    Failed = 1,
    FailedLostConnection = 2,
    FailedUserAbort = 3,
    Skipped = 4,
    NotTested = 5,
    Testing = 6,
    InProgress = 7,
    // Step states of a field update (set by the app, not by a test run).
    Reset = 8,
    Start = 9,
    Skip = 10,
    Complete = 11
}
