namespace Dalreren.Sysanex.Common;

/// <summary>
/// Time proportions used by the simulated value generators.
/// </summary>
public static class Proportions
{
    public const double TicksPerHour = TimeSpan.TicksPerHour;
}
