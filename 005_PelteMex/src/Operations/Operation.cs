/*
 * Base unit of work run by an operation collection; the default OperateAsync does nothing.
 * Subclasses report their own 0–100 progress through AdjustProgress, which maps it into this
 * operation's slice [offset, offset + weight] of the overall bar.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using PelteMex.Brokers.PeripheralAdapters;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

public class Operation(double progressWeight = 100, double progressOffset = 0) : ObservableObject
{
    public virtual bool AutoConnect => true;
    public virtual int PostDelayMs { get; }
    public virtual Task OperateAsync(Peripheral peripheral, Action<double, string> onProgressChanged)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Weight is clamped to 0–100 and offset to 0–99.
    /// </summary>
    public double ProgressWeight { get; set; } = Math.Clamp(progressWeight, 0, 100);
    public double ProgressOffset { get; set; } = Math.Clamp(progressOffset, 0, 99);

    protected double AdjustProgress(double progress)
    {
        // With weight 10 and offset 10, a local progress of 40 maps to 40 × 0.1 + 10 = 14.
        return Math.Clamp(progress * (ProgressWeight / 100.0) + ProgressOffset, 0, 100);
    }

    protected double AdjustProgress(double current, double total)
    {
        current = Math.Clamp(current, 0, double.PositiveInfinity);
        // Total is kept at 1 or more so a zero total cannot divide by zero. For example, 3 of 4
        // with weight 75 and offset 15 gives 71.25.
        total = Math.Clamp(total, 1, double.PositiveInfinity);

        return Math.Clamp((current / total * ProgressWeight) + ProgressOffset, 0, 100);
    }
}
