/*
 * Histogram of walk lengths that only names its report constant and returns labels where both the
 * count and the floor are measured in steps.
 */
namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class StepHistogramReport : HistogramReport
    {
        public StepHistogramReport() : base("DEVICE_REPORTS.STEP_HISTOGRAM")
        {
        }

        public override string ChildDescription()
        {
	        return "Number of steps in a single walk";
        }

        public override string CountUnit()
        {
	        return "steps in a single walk";
        }
        public override string FloorUnit()
        {
	        return "steps";
        }
	}

}
