/*
 * Speed histogram report that only names its report constant and returns description, count-unit
 * and floor-unit labels to its HistogramReport base class.
 */
namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class SpeedHistogramReport: HistogramReport
    {
        public SpeedHistogramReport() : base("DEVICE_REPORTS.SPEED_HISTOGRAM")
        {
        }

        public override string ChildDescription()
        {
	        return "Number of steps at certain speed";
        }

        public override string CountUnit()
        {
	        return "Steps";
        }
        public override string FloorUnit()
        {
	        return "mm/s";
        }
	}

}
