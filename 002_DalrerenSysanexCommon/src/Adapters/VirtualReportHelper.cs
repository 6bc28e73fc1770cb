/*
 * Produces fake report contents as byte buffers. CreateReport first tries a smart report whose
 * layout comes from a report definition found in BionicConstants by name. If none is found, it
 * falls back to fixed layouts for error, gait and histogram reports, whose bytes
 * Report.ReportFromBulk parses. Fixed layouts seed Random from the report's DeviceReportId, and
 * smart reports seed it from the report constant's value. Numbers are appended with BitConverter,
 * which uses the machine's byte order. GetValueForDatatype turns each datatype name from a
 * definition into the bytes for one field.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Adapters;

public static class VirtualReportHelper
{
	/// <summary>
	/// Returns a report with some content based on the report id and type.
	/// </summary>
	public static Models.Reports.Report CreateReport(Models.Reports.Report report, int rows = 10)
	{
		// A report whose name resolves to a smart definition never reaches the fixed layouts.
		Models.Reports.Report r = CreateSmartReport(report.Name, rows);
		if (r == null)
		{
			byte[] bulk = GetBulkForReport(report);
			r = Models.Reports.Report.ReportFromBulk(report.ReportId, bulk, report.Peripheral);
		}

		return r;
	}

	/// <summary>
	/// Returns null for any report type other than the three handled here.
	/// </summary>
	public static byte[] GetBulkForReport(Models.Reports.Report report)
	{
		if (report is Models.Reports.ErrorReport)
		{
			return MakeErrorReportBulk(report);
		}
		else if (report is Models.Reports.GaitReport)
		{
			return MakeGaitReportBulk(report);
		}
		else if (report is Models.Reports.HistogramReport)
		{
			return MakeHistogramReportBulk(report);
		}

		return null;
	}

	/// <summary>
	/// Constructs a random constant from the category catName.
	/// </summary>
	private static long GetRandomConstFromCategory(System.Random rand, string catName)
	{
		// Picks a constant of the category by index and returns its long value; the callers keep
		// only the low byte.
		var cat = BionicConstants.Instance.GetCategory(catName);
		var index = rand.NextUInt8(0, (byte)cat.Constants.Count);
		return cat.Constants[index].LongValue();
	}

	private static byte[] MakeGaitReportBulk(Models.Reports.Report report)
	{
		const byte num = 10;
		// The seed comes from DeviceReportId, so the generated records depend on that id rather
		// than on the clock.
		var rand = new System.Random((int)report.DeviceReportId);
		List<byte> bulk = new List<byte>();
		// Each record writes the same fields in the same order; the parser relies on this order
		// and on each value's width.
		for (int iComponent = 0; iComponent < num; iComponent++)
		{
			bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand))); // timestamp
			bulk.Add((byte)(rand.NextUInt8() | rand.NextUInt8(1, 13))); // FLAGS (never 0)
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt16()));	// lifetime
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt16()));	// numSteps
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// kneePosCounterCompensated
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// ankleAngleCounterCompensated
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// dorsiMeasureTicks
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt16()));		// dorsiMeasureAngle
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt16()));		// plantarMeasureAngle
			bulk.Add(rand.NextUInt8());                                 // maxBatteryCurrentDuringGait
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt16()));	// stanceShimV
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt32()));	// StanceShimH
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// setupChecksum
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// RT Temp
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// Knee traversing cycle count
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt32()));		// Ankle traversing cycle count
			bulk.Add(rand.NextUInt8(0, 8));								// ReportType
		}
		return bulk.ToArray();
	}

	/// <summary>
	/// Gives a seconds timestamp from 0 up to the cutoff date as converted by DateTimeToEpocSec.
	/// </summary>
	private static uint MakeDateTime32(System.Random rand)
	{
		var maxTime = (uint)DateUtils.DateTimeToEpocSec(new DateTime(2019, 08, 29));
		return rand.NextUInt32(0, maxTime);
	}
	private static byte[] MakeErrorReportBulk(Models.Reports.Report report)
	{
		// The layout is a master timestamp, a count byte equal to num, then num error entries.
		const byte num = 10;
		var rand = new System.Random((int)report.DeviceReportId);
		List<byte> bulk = new List<byte>();
		bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand))); // Master time stamp
		bulk.Add(num); // number of errors
		for (int iError = 0; iError < num; iError++)
		{
			// Category constants are truncated to one byte each.
			bulk.Add((byte)GetRandomConstFromCategory(rand, "ERROR"));	// ERROR
			bulk.Add((byte)GetRandomConstFromCategory(rand, "ERROR_TYPE"));    // ERROR_TYPE
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt32())); // D0
			bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand))); // Timestamp 1
			bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand))); // Timestamp 2
			bulk.Add(rand.NextUInt8()); // changed
		}
		return bulk.ToArray();
	}

	private static byte[] MakeHistogramReportBulk(Models.Reports.Report report)
	{
		const byte num = 10;
		// The layout is start and end timestamps, which are drawn independently, followed by num
		// angle and counter pairs.
		var rand = new System.Random((int)report.DeviceReportId);
		List<byte> bulk = new List<byte>();		
		bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));	// Start timestamp
		bulk.AddRange(BitConverter.GetBytes(MakeDateTime32(rand)));	// End timestamp
		for (int iHistogram = 0; iHistogram < num; iHistogram++)
		{			
			bulk.AddRange(BitConverter.GetBytes(rand.NextInt16()));     // Angle
			bulk.AddRange(BitConverter.GetBytes(rand.NextUInt32()));    // Counter
		}
		return bulk.ToArray();
	}


	#region smart reports

	/// <summary>
	/// Creates a smart report with the specified name and number of rows.
	/// </summary>
	public static SmartReport CreateSmartReport(string name, int rows)
	{
		// The prefix is added unless it is already there in any letter case; for example "FOO"
		// becomes "DEVICE_REPORTS.FOO".
		var reportName = (name.StartsWith("DEVICE_REPORTS.", StringComparison.CurrentCultureIgnoreCase) ? "" : "DEVICE_REPORTS.") + name;
		var reportConstant = BionicConstants.Instance.GetConstant(reportName);
		// A null return here is what makes CreateReport fall back to the fixed layouts.
		if (reportConstant == null || reportConstant.ReportDef == null)
		{
			return null;
		}

		var reportDef = reportConstant.ReportDef;
		List<byte> bulk = new List<byte>();
		// Seeding from the constant means every call for the same report name draws the same
		// sequence.
		var rand = new System.Random((int)reportConstant.LongValue());
		if (reportDef?.MetadataDefs?.Count > 0)
		{
			// Metadata fields are written once, before the rows.
			foreach (var field in reportDef.MetadataDefs)
			{
				bulk.AddRange(VirtualReportHelper.GetValueForDatatype(field.Datatype, rand, field.Length));
			}
		}

		if (reportDef?.ColumnDefs?.Count > 0)
		{
			// Row bytes are written row by row; each row holds every column in its defined order.
			for (int i = 0; i < rows; i++)
			{
				foreach (var field in reportDef.ColumnDefs)
				{
					bulk.AddRange(VirtualReportHelper.GetValueForDatatype(field.Datatype, rand, field.Length));
				}
			}
		}

		return new SmartReport(reportName, reportDef)
		{
			Bulk = bulk.ToArray()
		};
	}

	/// <summary>
	/// Create a smart report for the reports constant with a bulk test.
	/// </summary>
	public static SmartReport CreateBulkTestSmartReport(int rows)
	{
		var reportName = "DEVICE_REPORTS.TOOLBOX_BULK_TEST";
		var reportConstant = BionicConstants.Instance.GetConstant(reportName);
		if (reportConstant == null || reportConstant.ReportDef == null)
		{
			return null;
		}

		var reportDef = reportConstant.ReportDef;
		List<byte> bulk = [];
		// Each column of each row gets one byte from a running counter, whatever its datatype, and
		// no metadata is written. For example, 3 columns and 2 rows give bytes 0 to 5, and in the
		// default unchecked context the counter wraps from 255 to 0.
		byte i_add = 0;
		for (int i = 0; i < rows; i++)
		{
			foreach (var column in reportDef.ColumnDefs)
			{
				bulk.Add(i_add++);
			}
		}

		return new SmartReport(reportName, reportDef)
		{
			Bulk = bulk.ToArray()
		};
	}
	#endregion

	/// <summary>
	/// Generates random bytes in the form of valuse for the given datatype following the same
	/// structure as the report definition constants.
	/// </summary>
	public static byte[] GetValueForDatatype(string datatype, System.Random rand, int length)
	{
		// Only BUFFER, TEXT and ENUM use length. ROW# adds zero bytes, and an unknown datatype
		// throws.
		List<byte> bytes = new List<byte>();
		if (datatype == "DATETIME32") // 32 bit date time
		{
			var maxTime = (uint)DateUtils.DateTimeToEpocSec(new DateTime(2019, 08, 29));
			var time = rand.NextUInt32(0, maxTime);
			bytes.AddRange(BitConverter.GetBytes(time));
		}
		else if (datatype == "DATETIME64") // 64 bit date time
		{
			// Unlike DATETIME32, this timestamp is in milliseconds, not seconds.
			var maxTime = (ulong)DateUtils.DateTimeToEpocMs(new DateTime(2019, 08, 29));
			var time = rand.NextUInt64(0, maxTime);
			bytes.AddRange(BitConverter.GetBytes(time));
		}
		else if (datatype == "INT8")
		{
			// The cast keeps the low 8 bits of the random int.
			bytes.Add((byte)rand.Next()); // signed but the signedness will be ignored
		}
		else if (datatype == "UINT8")
		{
			bytes.Add((byte)rand.Next());
		}
		else if (datatype == "BOOL")
		{
			// Gives 0 or 1.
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
			bytes.AddRange(BitConverter.GetBytes(rand.NextFloat(-1e10f, 1e10f)));
		}
		else if (datatype == "REAL64")
		{
			bytes.AddRange(BitConverter.GetBytes(rand.NextDouble(-1e20, 1e20)));
		}
		else if (datatype == "BUFFER")
		{
			byte[] b = new byte[length];
			rand.NextBytes(b);
			bytes.AddRange(b);
		}
		else if (datatype == "TEXT")
		{
			string text = "";
			for (int i = 0; i < length; i++)
			{
				// Next's upper bound is exclusive, so the codes run from 97 to 121, which is 'a'
				// to 'y', with one character per unit of length.
				text += ((char)rand.Next(97, 122));
			}

			bytes.AddRange(EncodingUtils.GetBytes(text));
		}
		else if (datatype == "ROW#")
		{
			// no bytes for row numbers
		}
		else if (datatype.StartsWith("ENUM"))
		{
			// The datatype must look like "ENUM:" followed by a category name; without a colon,
			// index 1 throws IndexOutOfRangeException.
			var catName = datatype.Split(':')[1];
			var cat = BionicConstants.Instance.GetCategory(catName);
			if (cat != null)
			{
				var constant = cat.Constants[rand.Next(0, cat.Constants.Count)];
				if (constant != null)
				{
					// The width follows length: 2 gives a ushort, 4 gives a uint, and any other
					// length gives a single byte.
					if (length == 2)
					{
						bytes.AddRange(BitConverter.GetBytes((ushort)(constant.LongValue())));
					}
					else if (length == 4)
					{
						bytes.AddRange(BitConverter.GetBytes((uint)constant.LongValue()));
					}
					else
					{
						bytes.Add((byte)constant.LongValue());
					}
				}
			}
			else
			{
				throw new ArgumentException("Unable to find enum:" + catName);
			}
		}
		else
		{
			throw new ArgumentException("Unknown datatype " + datatype);
		}

		return bytes.ToArray();
	}
}
