/*
 * Decodes a device error-report bulk into a single "Errors" table. The bulk holds a header with
 * the report's current time and an error count, then fixed 15-byte records; each record becomes
 * one row, with its codes turned into names through BionicConstants. The base UpdateWithBulk runs
 * first, then Created, To and From are set from the parsed times. A parse failure stops the loop
 * and skips adding the table; the message and byte offset go into ReportData instead.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;
using static Dalreren.Sysanex.Common.Models.Reports.TableReport.Table;

namespace Dalreren.Sysanex.Common.Models.Reports;

public class ErrorReport : TableReport
{
    public ErrorReport() : base("DEVICE_REPORTS.ERROR")
    {
    }

    /// <summary>
    /// The header is 4 bytes of epoch seconds followed by 1 count byte, so records start at offset
    /// 5. BitConverter reads the multi-byte fields in the machine's byte order.
    /// </summary>
    protected override void UpdateWithBulk(byte[] buffer)
    {
        base.UpdateWithBulk(buffer);
        Created = DateTime.UtcNow;
        var idx = 0;
        var to = BitConverter.ToUInt32(buffer, idx);
        idx += 4;
        To = DateUtils.DateTimeFromEpocSec(to);
        var count = Bulk[idx++];
        logger.LogTrace("to:{to}, count:{count}", to, count);
        Table table = new Table
        {
            Name = "Errors"
        };
        table.Columns.Add(new Table.Column { Title = "Created", DataType = typeof(DateTime) });
        table.Columns.Add(new Table.Column { Title = "FirstOccur", DataType = typeof(DateTime) });
        table.Columns.Add(new Table.Column { Title = "LastOccur", DataType = typeof(DateTime) });
        table.Columns.Add(new Table.Column { Title = "CritCode", DataType = typeof(string) });
        table.Columns.Add(new Table.Column { Title = "ErrStr", DataType = typeof(string) });
        table.Columns.Add(new Table.Column { Title = "Occur", DataType = typeof(uint) });
        table.Columns.Add(new Table.Column { Title = "OccurInRow", DataType = typeof(byte) });

        var minTime = uint.MaxValue;

        try
        {
            // Each record is code (1), type (1), count (4), last-update time (4), time (4) and
            // in-row count (1), 15 bytes in all. A truncated final record makes BitConverter
            // throw, and the catch below handles it.
            while (idx < buffer.Length)
            {
                var errCode = buffer[idx++];
                var errType = buffer[idx++];
                var errCount = BitConverter.ToUInt32(buffer, idx);
                idx += 4;
                var errTimeLu = BitConverter.ToUInt32(buffer, idx);
                idx += 4;
                var errTime = BitConverter.ToUInt32(buffer, idx);
                idx += 4;
                var rCount = buffer[idx++];
                var lu = DateUtils.DateTimeFromEpocSec(errTime);
                var bc = BionicConstants.Instance.GetConstant("ERROR", errCode);
                var ec = BionicConstants.Instance.GetConstant("ERROR_TYPE", errType);
                var luTime = DateUtils.DateTimeFromEpocSec(errTimeLu);
                var errTimeDT = DateUtils.DateTimeFromEpocSec(errTime);
                table.Rows.Add(new List<Cell>(7) {
                    new Cell(lu, lu.ToString("u")),
                    new Cell(luTime, luTime.ToString("u")),
                    new Cell(errTimeDT, errTimeDT.ToString("u")),
                    new Cell(ec.Name),
                    new Cell(bc.Name),
                    new Cell(errCount),
                    new Cell(rCount)
                });
                // From is the earliest record time. With no records, minTime stays uint.MaxValue
                // and From is built from that value.
                minTime = Math.Min(errTime, minTime);
            }
            Tables.Add(table);
            From = DateUtils.DateTimeFromEpocSec(minTime);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Parsing");
            ReportData.Add("ErrorReportError", e.Message);
            ReportData.Add("idx", idx);
        }

        logger.LogTrace("Got bulk {bulk}", BitConverter.ToString(Bulk));
        table.Metadata.Add("current_date", to);
        table.Metadata.Add("error_count", count);
    }
}
