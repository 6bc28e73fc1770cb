using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Testing.TestResultData;

/// <summary>
/// A named series of points. The statistics work on the Y values.
/// </summary>
public class TestResultPointList : BaseModel
{
    public string Name { get; set; } = "";
    public uint IntervalMs { get; set; }
    public DateTime StartAt { get; set; }
    public string? TestResultId { get; set; }
    public List<TestResultPoint> TestResultPoints { get; set; } = [];

    public TestResultPointList()
    {
    }

    public TestResultPointList(string name)
    {
        Id = Guid.NewGuid().ToString();
        Created = StartAt = DateTime.UtcNow;
        Name = name;
    }

    public int Count => TestResultPoints.Count;

    public void Add(TestResultPoint point) => TestResultPoints.Add(point);

    private List<double> Values => TestResultPoints.Select(p => p.Y).ToList();

    public double Min() => Count == 0 ? 0 : TestResultPoints.Min(p => p.Y);
    public double Max() => Count == 0 ? 0 : TestResultPoints.Max(p => p.Y);
    public double Mean() => Values.Mean();
    public double StandardDeviation() => Values.StandardDeviation();
}
