/*
 * How an inner settings card adjusts its value: with a stepper, a range or a segment.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard
{
    public enum AdjustmentType
    {
        Stepper,
        Range,
        Segment
    }
}
