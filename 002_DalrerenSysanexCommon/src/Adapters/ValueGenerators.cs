namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// Every method builds a new generator on each call, so two callers never share one generator's
/// state.
/// </summary>
public static class ValueGenerators
{
    /// <summary>
    /// Returns a virtual variable value generator that simulates increasing battery level
    /// </summary>
    public static VirtualValueGenerator BatteryLevel()
    {
        return new IncrementingValueGenerator(1, 100);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates force applied to the prosthetic during walking
    /// </summary>
    public static VirtualValueGenerator GroundReactionForce()
    {
        return new IncrementingValueGenerator(11, 100);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates number of steps a person takes during daily walking
    /// </summary>
    public static VirtualValueGenerator StepCount()
    {
        return new ProbabilisticValueGenerator(1, 2, 0.1d, 0.05d, 0);
    }

    /// <summary>Generates a virtual knee joint angle that resembles a sine wave.</summary>
    public static VirtualValueGenerator KneeJointAngle()
    {
        // The second argument of both phases is 0, because 0 * Proportions.TicksPerHour is zero
        // whatever that constant holds.
        return new SineWaveValueGenerator(90d, 0d, 0.5, 0d, 120d,
            new SineWavePhase(90d, 0 * Proportions.TicksPerHour),
            new SineWavePhase(30d, 0d));
    }

    /// <summary>Generates a virtual base activity level with an upper bound of 12.</summary>
    public static VirtualValueGenerator BaseActivity()
    {
        // Same arguments as StepCount plus a trailing 12, which the summary gives as this
        // generator's upper bound.
        return new ProbabilisticValueGenerator(1, 2, 0.1d, 0.05d, 0, 12);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates force applied to the anterior leg during walking
    /// </summary>
    public static VirtualValueGenerator LegForceAnterior()
    {
        return new SineWaveValueGenerator(40, 0d, 0.5, 0d, 82d,
            new SineWavePhase(40d, 0 * Proportions.TicksPerHour),
            new SineWavePhase(82d, 0 * Proportions.TicksPerHour), 1);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates force applied to posterior leg during walking
    /// </summary>
    public static VirtualValueGenerator LegForcePosterior()
    {
        return new SineWaveValueGenerator(35, 0d, 0.5, 0d, 72d,
            new SineWavePhase(35, 0 * Proportions.TicksPerHour),
            new SineWavePhase(72d, 0 * Proportions.TicksPerHour), 1);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates number of steps a person takes in a day
    /// </summary>
    public static VirtualValueGenerator StepCountToday()
    {
        return new ProbabilisticValueGenerator(1, 3, 0.08d, 0.02d, 0);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates distance traveled during daily walking
    /// </summary>
    public static VirtualValueGenerator LegDistance()
    {
        // Same shape as BaseActivity's call, with fractional values and a trailing 50000.
        return new ProbabilisticValueGenerator(0.5d, 1.2d, 0.1d, 0.03d, 0, 50000d);
    }

    /// <summary>
    /// Returns a virtual variable value generator that simulates speed during daily walking
    /// </summary>
    public static VirtualValueGenerator LegSpeed()
    {
        // Unlike the other sine-wave generators here, this one is built without any SineWavePhase
        // entries.
        return new SineWaveValueGenerator(1111, 833, 0.3d, 0, 4167d);
    }
}
