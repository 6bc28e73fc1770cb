/*
 * Builds fake report payloads so reports can be exercised without a device. A named report is
 * first tried as a definition-driven smart report. Otherwise a fixed-layout bulk is generated for
 * the report's concrete type and decoded through Report.ReportFromBulk. Every generator seeds its
 * own Random from a report value, either the device report id or the constant's value. The same
 * input therefore always produces the same bytes. Values are written with BitConverter, so byte
 * order follows the host. Enum-like fields are drawn from BionicConstants categories, and an
 * unknown datatype or a missing enum category throws ArgumentException.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Adapters;

public static class DummyReportHelper
{
    /// <summary>
    /// The smart path wins whenever the report name resolves to a constant that has a definition.
    /// Only when it returns null is a type-specific bulk decoded. For a report type with no
    /// generator, the bulk passed on is null.
    /// </summary>
    public static Report CreateReport(Report report, int rows=10)
    {
        Report r = CreateSmartReport(report.Name, rows);
        if (r==null)
        {
            var bulk = GetBulkForReport(report);
            r = Report.ReportFromBulk(report.ReportId, bulk, report.Peripheral);
        }
        return r;
    }

    /// <summary>
    /// Spins up a 'dummy'  bulk for a given Report for testing. Only works with some report types
    /// </summary>
    public static byte[] GetBulkForReport(Report report)
    {
        // The type checks run in order and return on the first match. A report type matching none
        // of them gets null rather than an exception.
        if (report is ErrorReport)
        {
            return MakeErrorReportBulk(report);
        }

        if (report is GaitReport)
        {
            return MakeGaitReportBulk(report);
        }

        if (report is HistogramReport)
        {
            return MakeHistogramReportBulk(report);
        }

        return null;
    }

    /// <summary>
    /// Picks a constant from the named category by index and returns its numeric value. The callers
    /// narrow that value to a byte.
    /// </summary>
    private static long GetRandomConstFromCategory(Random rand, string catName)
    {
        var cat = BionicConstants.Instance.GetCategory(catName);
        var c = rand.NextUInt8(0, (byte)cat.Constants.Count);
        return cat.Constants[c].LongValue();
    }

    private static byte[] MakeGaitReportBulk(Report report)
    {
        const byte rows = 10;
        // The seed comes from the device report id, so the same report always yields the same
        // rows.
        var rand = new Random((int)report.DeviceReportId);

        List<byte> bytes = new List<byte>();
        // Each row is 4+1+2+2+4+4+4+2+2+1+2+4+4+4+4+4+1 = 49 bytes. The 10 rows give 490 bytes,
        // with no header.
        for (var i = 0; i < rows; i++)
        {
            bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));
            bytes.Add((byte)((rand.NextUInt8() | rand.NextUInt8(1, 13))));
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt16()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt16()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt16()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt16()));
            bytes.Add(rand.NextUInt8());
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt16()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
            bytes.Add(rand.NextUInt8(0, 8));
        }

        return bytes.ToArray();
    }

    private static uint MakeDateTime32(Random rand)
    {
        // The upper bound is a fixed cutoff date converted to epoch seconds by DateUtils.
        // Generated timestamps therefore never fall after that cutoff.
        var max = DateUtils.DateTimeToEpocSec(new DateTime(2019, 08, 29));
        return rand.NextUInt32(0, (uint)max);
    }

    private static byte[] MakeErrorReportBulk(Report report)
    {
        const byte rows = 10;
        var rand = new Random((int)report.DeviceReportId);

        List<byte> bytes = new List<byte>();
        // The header is a 4-byte timestamp followed by a one-byte row count. After it come 10 rows
        // of 1+1+4+4+4+1 = 15 bytes, for 155 bytes in all.
        bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));
        bytes.Add(rows);
        for (var i = 0; i < rows; i++)
        {
            // The ERROR and ERROR_TYPE values are cast to byte, so any constant above 255 keeps
            // only its low byte.
            bytes.Add((byte)GetRandomConstFromCategory(rand, "ERROR"));
            bytes.Add((byte)GetRandomConstFromCategory(rand, "ERROR_TYPE"));
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt32()));
            // DateTime32
            bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));
            bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));
            bytes.Add(rand.NextUInt8());
        }

        return bytes.ToArray();
    }

    private static byte[] MakeHistogramReportBulk(Report report)
    {
        const byte rows = 10;
        var rand = new Random((int)report.DeviceReportId);

        List<byte> bytes = new List<byte>();
        // The header is two 4-byte timestamps. It is followed by 10 rows of a 2-byte signed value
        // and a 4-byte unsigned value, for 8 + 60 = 68 bytes.
        bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));
        bytes.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));

        for (var i = 0; i < rows; i++)
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt16()));
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt32()));
        }

        return bytes.ToArray();
    }

    public static SmartReport CreateSmartReport(string name, int rows)
    {
        // The prefix is added only when it is missing, compared without regard to case. For
        // example, "X" becomes "DEVICE_REPORTS.X", while "device_reports.X" is kept as it stands.
        var fullname = (name.StartsWith("DEVICE_REPORTS.", StringComparison.CurrentCultureIgnoreCase)
                ? ""
                : "DEVICE_REPORTS.") +
                       name;
        var alert = BionicConstants.Instance.GetConstant(name: fullname);
        if (alert == null || alert.ReportDef == null)
        {
            return null;
        }
        
        var def = alert.ReportDef;
        List<byte> bytes = new List<byte>();
        // The seed is the constant's value, so each report name always produces the same payload.
        var rand = new Random((int)alert.LongValue());
        // Metadata fields are written once, ahead of all rows. Each row then holds every column in
        // definition order. A definition without metadata or columns simply contributes nothing
        // for that part.
        if (def?.MetadataDefs?.Count > 0)
        {
            foreach (var metadataDef in def.MetadataDefs)
            {
                bytes.AddRange(GetValueForDatatype(metadataDef.Datatype, rand, metadataDef.Length));
            }
        }

        if (def?.ColumnDefs?.Count > 0)
        {
            // If rows is zero or negative, only the metadata bytes are produced.
            for (var i = 0; i < rows; i++)
            {
                foreach (var columnDef in def.ColumnDefs)
                {
                    bytes.AddRange(GetValueForDatatype(columnDef.Datatype, rand, columnDef.Length));
                }
            }
        }

        var sr = new SmartReport(fullname, def)
        {
            Bulk = bytes.ToArray()
        };
        return sr;
    }

    public static SmartReport CreateBulkTestSmartReport(int rows)
    {
        var fullname = "DEVICE_REPORTS.TOOLBOX_BULK_TEST";
        var alert = BionicConstants.Instance.GetConstant(name: fullname);
        if (alert == null || alert.ReportDef == null)
        {
            return null;
        }
        
        var def = alert.ReportDef;
        List<byte> bytes = new List<byte>();

        // Every cell is one byte taken from a running counter, whatever the column's declared type
        // or length. The counter is a byte, so it wraps from 255 back to 0. No metadata is
        // written.
        byte c = 0;
        for (var i = 0; i < rows; i++)
        {
            foreach (var columnDef in def.ColumnDefs)
            {
                bytes.Add(c++);
            }
        }

        var sr = new SmartReport(fullname, def)
        {
            Bulk = bytes.ToArray()
        };
        return sr;
    }

    /// <summary>
    /// Returns the little-endian-on-typical-hosts encoding of one random value of the named type.
    /// The length argument is used only by BUFFER, TEXT and ENUM.
    /// </summary>
    public static byte[] GetValueForDatatype(string datatype, Random rand, int length)
    {
        List<byte> bytes = new List<byte>();
        if (datatype == "DATETIME32")
        {
            var cutoff = new DateTime(2019, 08, 29);
            var epochSeconds = DateUtils.DateTimeToEpocSec(cutoff);
            var time =rand.NextUInt32(0, (uint)epochSeconds);
            bytes.AddRange(BitConverter.GetBytes(time));
        }
        else if (datatype == "DATETIME64")
        {
            var cutoff = new DateTime(2019, 08, 29);
            var epochms = DateUtils.DateTimeToEpocMs(cutoff);
            var time = rand.NextUInt64(0, (ulong)epochms);
            bytes.AddRange(BitConverter.GetBytes(time));
        }
        else if (datatype == "INT8")
        {
            // Only the low byte of a non-negative int is kept. INT8 and UINT8 therefore share the
            // same random bytes.
            bytes.Add((byte)rand.Next());
        }
        else if (datatype == "UINT8")
        {
            bytes.Add((byte)rand.Next());
        }
        else if (datatype == "BOOL")
        {
            // This produces 0 or 1.
            bytes.Add((byte)(rand.Next() % 2));
        }
        else if (datatype == "INT16")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt16()));
        }
        else if (datatype == "UINT16")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt16()));
        }
        else if (datatype == "INT32")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt32()));
        }
        else if (datatype == "UINT32")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt32()));
        }
        else if (datatype == "UINT64")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextUInt64()));
        }
        else if (datatype == "INT64")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextInt64()));
        }
        else if (datatype == "REAL32")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextFloat(-10e9f, 10e9f)));
        }
        else if (datatype == "REAL64")
        {
            bytes.AddRange(BitConverter.GetBytes(rand.NextDouble(-10e19, 10e19)));
        }
        else if (datatype == "BUFFER")
        {
            var buf = new byte[length];
            rand.NextBytes(buf);
            bytes.AddRange(buf);
        }
        else if (datatype == "TEXT")
        {
            var str = "";
            // Random.Next excludes its upper bound, so each character is one of 'a' through 'y'.
            // The string has exactly length characters.
            for (int i = 0; i < length; i++)
            {
                str += (char)(rand.Next(97,122));
            }
            bytes.AddRange(EncodingUtils.GetBytes(str));
        }
        else if (datatype == "ROW#")
        {
        }
        else if (datatype.StartsWith("ENUM"))
        {
            // The category name follows the colon, so "ENUM:ERROR" reads category ERROR. A plain
            // "ENUM" has no second part and makes this index throw.
            var catName = datatype.Split(':')[1];
            var dd = BionicConstants.Instance.GetCategory(catName);
            if (dd!=null)
            { 
                var c = dd.Constants[rand.Next(0, dd.Constants.Count)];
                if (c != null)
                {
                    // A length of 2 writes a ushort and a length of 4 writes a uint. Any other
                    // length, including 1, writes a single byte.
                    if (length == 2)
                        bytes.AddRange(BitConverter.GetBytes((ushort)c.LongValue()));
                    else if (length == 4)
                        bytes.AddRange(BitConverter.GetBytes((uint)c.LongValue()));
                    else
                        bytes.Add((byte)c.LongValue());
                }
            }
            else
                throw new ArgumentException("Unable to find enum:" + catName);
        }
        else
        {
            throw new ArgumentException("Unknown datatype "+datatype);
        }
        
        return bytes.ToArray();
    }
}
