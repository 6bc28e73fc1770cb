using System;
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    /// <summary>
    /// Base class for step count reports that hold one count per unit of time
    /// </summary>
    public abstract class StepCountByNNReport : TableReport
    {

        protected StepCountByNNReport(string rid) : base(rid)
        {
        }

        // How many units
        public abstract  int NumberOfUnits { get; }
        
        // Where in the table is the first slot reserved for the time of the report
        public abstract int StartIndex { get; }
        
        // How many hours are in one unit
        public abstract int HoursPerUnit { get; }
        
        // if ignore first, then it is probably an incomplete unit since data
        // didn't start to be collected until in the middle of the unit
        public abstract bool IgnoreFirstEntry { get; }

        public abstract string ChildDescription { get; }


        /// <summary>
        /// Layout: UInt32 epoch seconds, UInt16 period count, UInt32 total steps, then counts of
        /// BytesPerUnit bytes each until the buffer ends. A buffer shorter than 10 bytes throws.
        /// </summary>
        protected override void UpdateWithBulk(byte[] buffer)
        {

            base.UpdateWithBulk(buffer);
            Description = ChildDescription;

            // ReportData.Add throws if this runs twice on the same instance, since the keys
            // already exist.
            Created = DateTime.UtcNow;

            int bi = 0; // buffer index

            // get start date time
            uint endSec = BitConverter.ToUInt32(buffer, bi);
            bi += 4;
            // The first field is stored as From, but entry times are counted back from it.
            From = DateUtils.DateTimeFromEpocSec(endSec);

            // number of possible combinations 
            ushort segments = BitConverter.ToUInt16(buffer, bi);
            bi += 2;
            // total steps
            uint totalSteps = BitConverter.ToUInt32(buffer, bi);
            bi += 4;

            // add to report data
            ReportData.Add("TotalSteps", totalSteps);
            ReportData.Add("Periods", segments);

            // made the table with one row per data entry, each row having a time, and a count
            Table t = new Table
            {
                Name = GetType().Name.Replace("Report","").ToString() ?? "",
                TypeId = Table.TableType.Column,
                Description = Description
            };
            t.Columns.Add(new Table.Column{ Title = "at", DataType = typeof(DateTime)});
            t.Columns.Add(new Table.Column { Title = "steps" });

            // temporary variable, used later
            uint time = 0;

            // index of the entry, used to calculate its time
            int tableIndex = 0;

            // there should be a row for each in the report, even without a value
            // report being 31 for number of days, 24 for number of hours, 12 for number of months
            // this means the rows should be a list of a fixed length
            var rLs = new List<Table.Cell>[NumberOfUnits];
            
            // ignore the first one if it has to do with all entries
            bool ignore = true;
            
            // start index, this is the index where the last known value is
            // and earlier things will come from earlier in time and later failing
            // in a wraparound.
            int start = StartIndex % NumberOfUnits;

            // A trailing fragment shorter than BytesPerUnit makes the BitConverter read throw.
            while (bi < buffer.Length)
            {
                uint count;

                // get the next count
                if (BytesPerUnit == 4)
                {
                    count = BitConverter.ToUInt32(buffer, bi);
                    bi += 4;
                }
                else
                {
                    count = BitConverter.ToUInt16(buffer, bi);
                    bi += 2;
                }

                if (ignore && IgnoreFirstEntry)
                {
                    ignore = false;
                    continue;
                }
                // calculate the time
                time = endSec - (uint)(tableIndex * HoursPerUnit * 3600);
                tableIndex++;

                DateTime tFromSeconds = DateUtils.DateTimeFromEpocSec(time);
                
                // the index/keys to this rLs table/array has to match up with the index/keys to the ReportData array
                // but it starts adding entries in the middle
                // like the case where STEP_COUNT_BY_DAY ( tableIndex ) start at today and shows 0-14 days ago in the
                // first 14 fields, and 15 to 30 is empty, to match the format of the next cycle around 15-30 will be
                // in index 0-15, and 0 to 14 is empty.
                // This means on output this list have to be compressed first and then added to the rows
                rLs[start] = new List<Table.Cell> { new Table.Cell(tFromSeconds, tFromSeconds.ToString("u")), new Table.Cell(count) };
                start = (start + 1) % NumberOfUnits;
            }
            // add the list 
            foreach (List<Table.Cell> l in rLs)
            {
                 if (l != null)
                    t.Rows.Add(l);
            }
            // Holds the time of the last decoded entry, which is the oldest; with no entries it is
            // the epoch.
            To = DateUtils.DateTimeFromEpocSec(time);
            Tables.Add(t);
        }

        public virtual int BytesPerUnit => 4;
    }


}
