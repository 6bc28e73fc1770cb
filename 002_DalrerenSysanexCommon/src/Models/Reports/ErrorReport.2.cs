/*
 * Turns an error report bulk into an "Errors" table. The bulk holds a 4-byte current time that
 * sets To, a 1-byte error count, then 15-byte error records. Each record's error and error-type
 * codes are resolved to names through BionicConstants, and its first and last occurrence times
 * become DateTimes. From becomes the earliest last-occurrence time. Parse failures are caught and
 * recorded in ReportData rather than thrown.
 */
using System;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class ErrorReport : TableReport
    {
        public ErrorReport() : base("DEVICE_REPORTS.ERROR") { }

        protected override void UpdateWithBulk(byte[] buffer)
        {

            base.UpdateWithBulk(buffer);

            Created = DateTime.UtcNow;

            int idx = 0;

            uint date = BitConverter.ToUInt32(buffer, idx);
            idx += 4;
            To = DateUtils.DateTimeFromEpocSec(date);

            // The count byte at offset 4 is read from Bulk. It is only logged and stored as
            // metadata, and never bounds the loop.
            byte numErrors = Bulk[idx++];

            logger.LogTrace("to:{to}, count:{count}", date, numErrors);


            var errorTable = new Table() { Name = "Errors" };

            errorTable.Columns.Add(new Table.Column() { Title = "Created", DataType = typeof(DateTime) });
            errorTable.Columns.Add(new Table.Column() { Title = "FirstOccur", DataType = typeof(DateTime) });
            errorTable.Columns.Add(new Table.Column() { Title = "LastOccur", DataType = typeof(DateTime) });
            errorTable.Columns.Add(new Table.Column() { Title = "CritCode", DataType = typeof(String) });
            errorTable.Columns.Add(new Table.Column() { Title = "ErrStr", DataType = typeof(String) });
            errorTable.Columns.Add(new Table.Column() { Title = "Occur", DataType = typeof(uint) });
            errorTable.Columns.Add(new Table.Column() { Title = "OccurInRow", DataType = typeof(byte) });

            uint from = UInt32.MaxValue;
             
            try
            {
                // Each pass consumes one 15-byte record (1+1+4+4+4+1) until the buffer ends. For
                // example, 5 header bytes plus 15 leave idx at 20 after one record. A truncated
                // last record makes a read throw into the catch below.
                while (idx < buffer.Length)
                {
                    byte error = buffer[idx++];
                    byte errorType = buffer[idx++];
                    uint occur = BitConverter.ToUInt32(buffer, idx);
                    idx += 4;
                    uint firstOccur = BitConverter.ToUInt32(buffer, idx);
                    idx += 4;
                    uint lastOccur = BitConverter.ToUInt32(buffer, idx);
                    idx += 4;
                    byte occurInRow = buffer[idx++];

                    var last = DateUtils.DateTimeFromEpocSec(lastOccur);
                    var ec = BionicConstants.Instance.GetConstant("ERROR", error);
                    var et = BionicConstants.Instance.GetConstant("ERROR_TYPE", errorType);
                    var first = DateUtils.DateTimeFromEpocSec(firstOccur);
                    var lastOccurrence = DateUtils.DateTimeFromEpocSec(lastOccur);

                    // Created and LastOccur both hold the last occurrence, CritCode gets the
                    // error-type name, and ErrStr gets the error name.
                    errorTable.Rows.Add(new() {
                        new(last, last.ToString("u")),
                        new(first, first.ToString("u")),
                        new(lastOccurrence, lastOccurrence.ToString("u")),
                        new(et.Name),
                        new(ec.Name),
                        new(occur),
                        new(occurInRow),
                 });

                    from = Math.Min(lastOccur, from);
                }
                Tables.Add(errorTable);
                From = DateUtils.DateTimeFromEpocSec(from);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Parsing");
                ReportData.Add("ErrorReportError", e.Message);
                ReportData.Add("idx", idx);
            }

            logger.LogTrace("Got bulk {bulk}", BitConverter.ToString(Bulk));

            // This runs whether or not parsing succeeded, so the metadata is attached even to a
            // table that was not added.
            errorTable.Metadata.Add("current_date", date);
            errorTable.Metadata.Add("error_count", numErrors);


        }
    }
}
