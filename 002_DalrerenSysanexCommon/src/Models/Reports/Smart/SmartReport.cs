/*
 * Decodes a device report buffer into ReportData entries and one table, driven by a
 * SmartReportDef. The definition is either supplied or looked up as "DEVICE_REPORTS." + Name. A
 * single buffer index runs first through the metadata entries and then through the column entries.
 * The columns repeat row by row until the buffer is consumed. Decode errors are logged per entry
 * and do not stop the rest of the decode.
 */
using System;
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Devices;
using Dalreren.Sysanex.Common.Utils;
using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Models.Reports.Smart
{
    public class SmartReport : TableReport
    {
        /// <summary>
        /// When this is null, every update looks the definition up again by report name.
        /// </summary>
        private readonly SmartReportDef? sed;

        public SmartReport()
        {
        }

        public SmartReport(string rid)
            : base(rid)
        {
        }

        public SmartReport(string rid, SmartReportDef? sed, byte[]? buffer = null) : base(rid)
        {
            // Set before decoding, so that UpdateWithBulk can see it.
            this.sed = sed;
            if (buffer != null)
            {
                this.UpdateWithBulk(buffer);
            }
        }

        public SmartReportDef GetReportDef()
        {
            return BionicConstants.Instance.GetConstant("DEVICE_REPORTS." + Name).ReportDef!;
        }

        protected override void UpdateWithBulk(byte[] buffer)
        {
            // The base call creates the "Tables" list that Tables.Add uses below.
            base.UpdateWithBulk(buffer);

            // The first version recorded is kept on later updates.
            this.BionicConstantsVersion ??= BionicConstants.Instance.Version;

            ReportData["BionicConstants"] = this.BionicConstantsVersion;

            SmartReportDef? def = this.sed ?? GetReportDef();

            if (!string.IsNullOrEmpty(def.ReportDescription))
                this.Description = def.ReportDescription;

            var bufferIndex = 0;

            if (def?.MetadataDefs != null)
            {
                foreach (MetadataDef md in def!.MetadataDefs)
                {
                    try
                    {
                        string formatted = md.ToObjectFromBuffer(buffer, ref bufferIndex, 0).formatted;
                        ReportData[md.Name] = formatted;
                    }
                    catch (Exception exception)
                    {
                        logger.LogError(exception, "Problem adding data to smart report");
                    }

                    // Once the buffer is used up, the remaining metadata is skipped and no rows
                    // are built.
                    if (bufferIndex >= buffer.Length)
                        break;
                }
            }

            if (def?.ColumnDefs != null)
            {
                // Table is optional, but we do need columns
                var table = new Table {Name = def.TableName, Description= def.TableDescription};
                foreach (var colDef in def.ColumnDefs)
                {
                    table.Columns.Add(new TableReport.Table.Column(colDef));
                }

                if (def.ColumnDefs?.Count > 0)
                {
                    var rowNumber = 0;
                    while (bufferIndex < buffer.Length)
                    {
                        var rowStart = bufferIndex;
                        var row = new List<Table.Cell>();
                        foreach (var colDef in def.ColumnDefs)
                        {
                            try
                            {
                                var (value, formatted) = colDef.ToObjectFromBuffer(buffer, ref bufferIndex, rowNumber);
                                row.Add(new TableReport.Table.Cell(colDef, value, formatted));
                                // This key is overwritten for every row, so it ends up holding the
                                // last row's value.
                                ReportData[colDef.Name] = formatted;
                            }
                            catch (Exception exception)
                            {
                                logger.LogError(exception, "Problem adding column to smart report");
                            }
                            // A row cut short at the end of the buffer is still added, with fewer
                            // cells.
                            if (bufferIndex >= buffer.Length)
                                break;
                        }

                        // Stops the loop when a whole row consumed no bytes. This happens when
                        // every column is a row-number pseudo column or every read failed.
                        if (bufferIndex == rowStart)
                            break;

                        rowNumber++;
                        table.Rows.Add(row);
                    }
                }

                Tables.Add(table);
            }
        }
    }
}
