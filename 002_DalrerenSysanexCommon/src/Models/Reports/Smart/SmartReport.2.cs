/*
 * Parses a device report byte buffer into report metadata and one table, using a SmartReportDef
 * that is either passed in or looked up from BionicConstants under "DEVICE_REPORTS." plus the
 * report name. Parsing runs in UpdateWithBulk, which the three-argument constructor calls when a
 * buffer is given. The base TableReport pass runs first so that ReportData and its Tables list
 * exist. A single cursor walks the buffer: metadata fields are read once in order, then the column
 * definitions are read again and again, one table row per pass, until the buffer is used up.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Utils;
using System;
using System.Collections.Generic;
using System.Security;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Dalreren.Sysanex.Common.Models.Reports.Smart;

public class SmartReport : TableReport
{
    private readonly SmartReportDef sed;

    public SmartReport()
    {
    }

    public SmartReport(string rid) : base(rid)
    {
    }

    public SmartReport(string rid, SmartReportDef sed, byte[] buffer = null) : base(rid)
    {
        this.sed = sed;
        if (buffer != null)
        {
            UpdateWithBulk(buffer);
        }
    }

    protected override void UpdateWithBulk(byte[] buffer)
    {
        base.UpdateWithBulk(buffer);
        // The version is only set when none is present, so a version already held is kept.
        this.BionicConstantsVersion ??=  Constants.BionicConstants.Instance.Version;
        ReportData["BionicConstants"] = BionicConstantsVersion;
        SmartReportDef sedLocal = sed ?? Constants.BionicConstants.Instance.GetConstant
            ($"DEVICE_REPORTS.{Name}").ReportDef;
        if (!string.IsNullOrEmpty(sedLocal.ReportDescription))
        {
            Description = sedLocal.ReportDescription;
        }

        var index = 0;
        if (sedLocal?.MetadataDefs != null)
            foreach (var mdef in sedLocal.MetadataDefs)
            {
                // A field that fails to decode is logged and skipped, and the loop moves on to the
                // next definition.
                try
                {
                    var obj = mdef.ToObjectFromBuffer(buffer, ref index, 0);
                    ReportData[mdef.Name] = obj.display;
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Problem adding data to smart report");
                }

                if (index >= buffer.Length)
                    break;
            }

        if (sedLocal?.ColumnDefs != null)
        {
            var table = new Table()
            {
                Name = sedLocal.TableName,
                Description = sedLocal.TableDescription
            };
            foreach (var cdef in sedLocal.ColumnDefs)
            {
                table.Columns.Add(new(cdef));
            }

            if (sedLocal.ColumnDefs?.Count > 0)
            {
                // Row numbers start at 0 and are what ROW# and #ROW columns report.
                int row = 0;
                while (index < buffer.Length)
                {
                    List<Table.Cell> values = [];
                    var rowStart = index;
                    foreach (var cdef in sedLocal.ColumnDefs)
                    {
                        try
                        {
                            var (val, display) = cdef.ToObjectFromBuffer(buffer, ref index, row);
                            values.Add(new(cdef, val, display));
                            // Each row overwrites this key, so after parsing it holds the display
                            // text of the last row read.
                            ReportData[cdef.Name] = display;
                        }
                        catch (Exception e)
                        {
                            logger.LogError(e, "Problem adding column to smart report");
                        }

                        // A row cut short by the end of the buffer is still added, with fewer
                        // cells than there are columns.
                        if (index >= buffer.Length)
                            break;
                    }

                    // Stops when a whole pass consumed no bytes, for example when every column is
                    // ROW# or every read failed; without this the loop would never end.
                    if (index == rowStart)
                        break;

                    row++;
                    table.Rows.Add(values);
                }
            }

            Tables.Add(table);
        }
    }
}
