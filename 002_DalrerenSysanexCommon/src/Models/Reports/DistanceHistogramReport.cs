/*
 * Distance variant of the histogram report. It reuses the shared parsing and only supplies its
 * report id, description and units, with floors in meters.
 */
namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class DistanceHistogramReport : HistogramReport
    {
        public DistanceHistogramReport() : base("DEVICE_REPORTS.DISTANCE_HISTOGRAM") { }
        public override string ChildDescription() => "Distance histogram";
        public override string CountUnit() => "number of times the user walks certain distance in a single walk";
        public override string FloorUnit() => "meters";

    }
}
