using System;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class StepCountByHoursReport : StepCountByNNReport
    {
        public StepCountByHoursReport() : base("DEVICE_REPORTS.STEP_COUNT_BY_HOURS")
        {
        }

        public override string ChildDescription => "Step count by hours";

        public override int NumberOfUnits => 24; // 24 hours per day

        /// <summary>
        /// Overrides the 4-byte default; every count after the 10-byte header is read as a UInt16.
        /// </summary>
        public override int BytesPerUnit => 2; // reports on hours are distributed in 2 byte increments

        public override int HoursPerUnit => 1;

        /// <summary>
        /// Hour runs 0 to 23, so it maps straight onto the 24 slots.
        /// </summary>
        public override int StartIndex => DateTime.UtcNow.Hour;
        
        // don't skip first entry, it's the value of the entire day not relevant, it's the last entry
        // with 1 hour standard deviation problem
        public override bool IgnoreFirstEntry => false;

    }
}
