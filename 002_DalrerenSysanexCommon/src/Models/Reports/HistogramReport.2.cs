/*
 * Base for histogram reports. It parses a bulk of a 4-byte To, a 4-byte From (both epoch seconds,
 * in that order), a 1-byte bucket count, then 6-byte floor/count pairs, into one table named after
 * the report id. Subclasses supply the description and unit texts, which become table metadata and
 * a column title.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;
using System;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public abstract class HistogramReport : TableReport
    {
        abstract public string ChildDescription();
        abstract public string FloorUnit();
        abstract public string CountUnit();

        /// <summary>
        /// Calls the subclass's ChildDescription before the subclass constructor body runs, so
        /// overrides must not rely on state that body sets.
        /// </summary>
        public HistogramReport(string rid) : base (rid)
        {
            Description = ChildDescription();
        }

        protected override void UpdateWithBulk(byte[]? bulk)
        {
                base.UpdateWithBulk(bulk);

            Created = DateTime.UtcNow;

            int index = 0;

            uint to = BitConverter.ToUInt32(bulk, index);
            index += 4;

            To = DateUtils.DateTimeFromEpocSec(to);

            uint from = BitConverter.ToUInt32(bulk, index);
            index += 4;

            From = DateUtils.DateTimeFromEpocSec(from);

            byte buckets = bulk[index++];



            logger.LogTrace("  to:" + to.ToString());
            logger.LogTrace("from:" + from.ToString());
            logger.LogTrace("buckets:" + buckets.ToString());

            string id = DeviceReportId.ToString() ?? "";

            var dh = new Table() { Name = id, Description = Description };
            dh.Metadata.Add("floorUnit", FloorUnit());
            dh.Metadata.Add("countUnit", CountUnit());
            // The column titled "count" receives the floor value, and the column titled by
            // CountUnit receives the count.
            dh.Columns.Add(new Table.Column() { Title = "count", });
            dh.Columns.Add(new Table.Column() { Title = CountUnit() });
            // Reads a pair while 6 bytes remain; for example, 9 header bytes plus 12 give two
            // rows. The bucket byte is only logged.
            while (index < bulk.Length - 5)
            {

                Int16 timeFloor = BitConverter.ToInt16(bulk, index);
                index += 2;
                uint count = BitConverter.ToUInt32(bulk, index);
                index += 4;

                dh.Rows.Add(new() { new(timeFloor), new(count)});
                logger.LogTrace("[floor, count]=" + timeFloor.ToString() + "," + count.ToString());
            }

            logger.LogTrace("Got bulk " + BitConverter.ToString(bulk));
            Tables.Add(dh);
        }
    }
}
