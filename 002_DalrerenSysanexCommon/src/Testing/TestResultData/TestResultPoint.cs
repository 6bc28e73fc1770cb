namespace Dalreren.Sysanex.Common.Testing.TestResultData;

/// <summary>
/// One plot point: X is the time (or x value as ticks) and Y the value.
/// </summary>
public class TestResultPoint
{
    public DateTime X { get; set; }
    public double Y { get; set; }

    public TestResultPoint()
    {
    }

    /// <summary>
    /// Uses the current UTC time as X.
    /// </summary>
    public TestResultPoint(double value) : this(DateTime.UtcNow, value)
    {
    }

    public TestResultPoint(DateTime at, double value)
    {
        X = at;
        Y = value;
    }
}
