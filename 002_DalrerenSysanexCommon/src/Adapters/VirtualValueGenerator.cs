/*
 * Strategies that compute the next numeric value for a virtual variable. The incrementing
 * generator steps the variable's current NumValue and wraps at a maximum. The probabilistic
 * generator sometimes steps it up and clamps it to a range. The sine generator ignores the current
 * value and derives one from the time of day, split into a swing half-cycle and a stance
 * half-cycle. Precision tells callers how many decimals a generator rounds to.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Adapters;

public abstract class VirtualValueGenerator
{
	public abstract double GenerateValue(Variable variable);
	/// <summary>
	/// The base getter always returns 0; only the sine generator sets a value here.
	/// </summary>
	public virtual int Precision { get; }
}

public class IncrementingValueGenerator : VirtualValueGenerator
{
	private readonly double increment;
	private readonly double maxValue;

	public IncrementingValueGenerator(double increment, double maxValue)
	{
		this.increment = increment;
		this.maxValue = maxValue;
	}

	public override double GenerateValue(Variable variable)
	{
		var value = variable.NumValue;
		// For example, an increment of 5, a max of 100 and a value of 97 give 102 % 100 = 2. A
		// negative value stays negative, and a maxValue of 0 yields NaN.
		return (value + increment) % maxValue;
	}
}

public class ProbabilisticValueGenerator : VirtualValueGenerator
{
	private readonly double incrementValue;
	private readonly double doubleIncrementValue;
	private readonly double incrementProbability;  // 10% chance of increment
	private readonly double doubleIncrementProbability;  // 5% chance of double increment
	private readonly double minValue;
	private readonly double maxValue;

	public ProbabilisticValueGenerator(
		double incrementValue = 1.0,
		double doubleIncrementValue = 2.0,
		double incrementProbability = 0.1,
		double doubleIncrementProbability = 0.05,
		double minValue = 0,
		double maxValue = Double.MaxValue)
	{
		this.incrementValue = incrementValue;
		this.doubleIncrementValue = doubleIncrementValue;
		this.incrementProbability = incrementProbability;
		this.doubleIncrementProbability = doubleIncrementProbability;
		this.minValue = minValue;
		this.maxValue = maxValue;
	}

	public override double GenerateValue(Variable variable)
	{
		var random = System.Random.Shared;
		// One draw chooses the outcome. With the defaults, a draw below 0.05 adds 2, a draw below
		// 0.15 adds 1, and anything else leaves the value unchanged.
		var randomValue = random.NextDouble();
		var value = variable.NumValue;
		if (randomValue < doubleIncrementProbability)
		{
			value += doubleIncrementValue;  // 5% chance of double increase
		}
		else if (randomValue < incrementProbability + doubleIncrementProbability)
		{
			value += incrementValue;  // 10% chance of increase
		}

		// Math.Clamp throws if minValue is greater than maxValue.
		return Math.Clamp(value, minValue, maxValue);
	}
}

public record SineWavePhase(double Amplitude, double Offset);

public class SineWaveValueGenerator : VirtualValueGenerator
{
	private readonly double amplitude;
	private readonly double offset;
	private readonly double frequency;
	private readonly double minValue;
	private readonly double maxValue;
	private readonly SineWavePhase swingPhase;
	private readonly SineWavePhase stancePhase;
	public override int Precision { get; }

	public SineWaveValueGenerator(
		double amplitude,
		double offset = 0.0,
		double frequency = 0.5,
		double minValue = 0,
		double maxValue = 120,
		SineWavePhase swingPhase = null,
		SineWavePhase stancePhase = null,
		int precision = 0)
	{
		this.amplitude = amplitude;
		this.offset = offset;
		this.frequency = frequency; // Updates per second
		this.minValue = minValue;
		this.maxValue = maxValue;
		this.swingPhase = swingPhase;
		this.stancePhase = stancePhase;
		this.Precision = precision;
	}

	public override double GenerateValue(Variable variable)
	{
		// The phase is seconds since UTC midnight times frequency, taken modulo 2π. With frequency
		// 0.5 a full cycle lasts 4π, about 12.6 seconds, and the phase jumps when the time of day
		// wraps at midnight.
		var currentTime = (DateTime.UtcNow.TimeOfDay.TotalSeconds * frequency) % (Math.PI * 2);

		double y;
		// The first half uses the swing phase; the second half shifts by π so that stance also
		// rises from zero to its peak and back, by default at one third of the amplitude.
		if (currentTime < Math.PI)
		{
			var swing = swingPhase ?? new SineWavePhase(amplitude, offset);
			y = Math.Sin(currentTime) * swing.Amplitude + swing.Offset;
		}
		else
		{
			var stance = stancePhase ?? new SineWavePhase(amplitude * 0.33, offset);
			y = Math.Sin(currentTime - Math.PI) * stance.Amplitude + stance.Offset;
		}

		// Abs folds negative results, such as those from a negative offset, before clamping, and
		// then rounds to Precision decimals; for example, an amplitude of 60 at phase π/2 gives
		// 60.
		y = Math.Clamp(Math.Abs(y), minValue, maxValue);
		return Math.Round(y, Precision);
	}
}
