/*
 * Describes a smart report's layout: the report and table names and descriptions, plus ordered
 * metadata and column entry lists. SmartReport decodes these in sequence.
 */
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    namespace Smart
    {
        public class SmartReportDef
        {
            public string? ReportName { get; set; }
            public string? ReportDescription { get; set; }
            public string? TableName { get; set; }
            public string? TableDescription { get; set; }
            public List<MetadataDef>? MetadataDefs { get; set; }
            public List<ColumnDef>? ColumnDefs { get; set; }
            
            /// <summary>
            /// Combines the CRC16 of each string with each entry's own hash, in list order, so
            /// reordering the entries changes the result. A null list still multiplies by 23, and a
            /// null entry adds 0.
            /// </summary>
            public override int GetHashCode()
            {
                // Suggested by the C# reference magazine:
                var hash = 17;
                hash = hash * 23 + CRC16Utils.SafeCRC16(this.ReportName);
                hash = hash * 23 + CRC16Utils.SafeCRC16(this.ReportDescription);
                hash = hash * 23 + CRC16Utils.SafeCRC16(this.TableName);
                hash = hash * 23 + CRC16Utils.SafeCRC16(this.TableDescription);

                if (this.MetadataDefs == null)
                    hash *= 23;
                else
                    foreach (var v in this.MetadataDefs)
                        hash = hash * 23 + (v != null ? v.GetHashCode() : 0);

                if (this.ColumnDefs == null)
                    hash *= 23;
                else
                    foreach (var v in this.ColumnDefs)
                        hash = hash * 23 + (v != null ? v.GetHashCode() : 0);
                return hash;
            }
        }
    }
}
