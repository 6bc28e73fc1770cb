using System;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class StepCountByDaysReport : StepCountByNNReport
    {
        public StepCountByDaysReport() : base("DEVICE_REPORTS.STEP_COUNT_BY_DAYS")
        {
        }

        public override string ChildDescription => "Step count by days";

        /// <summary>
        /// One slot per possible day of the month; StartIndex is taken modulo 31.
        /// </summary>
        public override int NumberOfUnits => 31; // 0-30 days per month
        
        public override int HoursPerUnit => 24;
        
        // include reserved slot for the time of the report
        public override int StartIndex => DateTime.UtcNow.Day;
        
        // ignore the first value, since it starts in the middle of the day and is therefore incorrect
        public override bool IgnoreFirstEntry => true;

    }
}
