/*
 * Surface-angle histogram report that only names its report constant and returns description and
 * unit labels, steps per surface angle, to its HistogramReport base.
 */
namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class SurfaceHistogramReport : HistogramReport
    {
        public SurfaceHistogramReport() : base("DEVICE_REPORTS.SURFACE_HISTOGRAM")
        {
        }

        public override string ChildDescription()
        {
	        return "Number of steps at a certain surface angle";
        }

        public override string CountUnit()
        {
	        return "Steps";
        }
        public override string FloorUnit()
        {
	        return "Surface angle";
        }
	}

}
