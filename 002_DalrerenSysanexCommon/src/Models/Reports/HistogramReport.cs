/*
 * Base for histogram reports. Subclasses supply a description and the unit labels. The shared
 * UpdateWithBulk decodes two epoch times, a bucket byte and 6-byte buckets into one table named
 * after the report id.
 */
using System.Text.Json;

using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Utils;

// ReSharper disable InconsistentNaming


namespace Dalreren.Sysanex.Common.Models.Reports;

public abstract class HistogramReport : TableReport
{
    public abstract string ChildDescription();

    public abstract string FloorUnit();

    public abstract string CountUnit();


    public HistogramReport(string rid) : base(rid)
    {
        // ChildDescription is called from the base constructor, so it runs before the subclass
        // constructor body and must not depend on state that body sets.
        Description = ChildDescription();
    }

    protected override void UpdateWithBulk(byte[] bulk)
    {
        base.UpdateWithBulk(bulk);
        Created = DateTime.UtcNow;
        var idx = 0;
        var to = BitConverter.ToUInt32(bulk, idx);
        idx += 4;
        To = DateUtils.DateTimeFromEpocSec(to);
        var from = BitConverter.ToUInt32(bulk, idx);
        idx += 4;
        From = DateUtils.DateTimeFromEpocSec(from);
        var len = bulk[idx++];
        logger.LogTrace("  to:" + to);
        logger.LogTrace("from:" + from);
        logger.LogTrace("buckets:" + len);
        string key = DeviceReportId.ToString() ?? "";

        TableReport.Table table = new()
        {
            Name = key,
            Description = Description
        };
        table.Metadata.Add("floorUnit", FloorUnit());
        table.Metadata.Add("countUnit", CountUnit());
        table.Columns.Add(new TableReport.Table.Column { Title = "count" });
        table.Columns.Add(new TableReport.Table.Column { Title = CountUnit() });
        // Buckets are read while at least 6 bytes remain (an Int16 floor, then a UInt32 count),
        // not by the count byte read above. For example, a 21-byte bulk yields buckets at offsets
        // 9 and 15.
        while (idx < bulk.Length - 5)
        {
            var floor = BitConverter.ToInt16(bulk, idx);
            idx += 2;
            var count = BitConverter.ToUInt32(bulk, idx);
            idx += 4;
            table.Rows.Add([new TableReport.Table.Cell(floor), new TableReport.Table.Cell(count)]);
            logger.LogTrace("[floor, count]=" + floor + "," + count);
        }

        logger.LogTrace("Got bulk " + BitConverter.ToString(bulk));
        Tables.Add(table);
    }
}
