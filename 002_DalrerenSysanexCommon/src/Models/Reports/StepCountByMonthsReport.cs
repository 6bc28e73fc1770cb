using System;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class StepCountByMonthsReport : StepCountByNNReport
    {
        public StepCountByMonthsReport() : base("DEVICE_REPORTS.STEP_COUNT_BY_MONTHS")
        {
        }

        public override string ChildDescription => "Step count by months";

        public override int NumberOfUnits => 12; // 0-11 months per year

        /// <summary>
        /// Every month is taken as 31 days, so entry times drift further back from calendar month
        /// boundaries with each month.
        /// </summary>
        public override int HoursPerUnit => 744; // 31 days = 744 hours !!! February problems ( and lunar years ) !!!

        /// <summary>
        /// Month runs 1 to 12, so the one is subtracted to give slots 0 to 11.
        /// </summary>
        public override int StartIndex => DateTime.UtcNow.Month-1;
        
        // ignore the first value, since it starts in the middle of the month and is therefore incorrect
        public override bool IgnoreFirstEntry => true;


    }
}
