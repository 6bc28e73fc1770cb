using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Services.IOServices;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
	/// <summary>
	/// Base for every device report; a subclass is found by reflection and keyed by the
	/// DeviceReportId its parameterless constructor sets.
	/// </summary>
	public class Report : BaseModel
	{
		private readonly static ILogger slogger;
		/// <summary>
		/// Maps device report id to concrete report type, filled once by the static constructor.
		/// </summary>
		private readonly static Dictionary<long, Type> reportTypes;
	
		[NotMapped]
		public Dictionary<string, object> ReportData { get; protected set; } = new Dictionary<string, object>();
	
		protected Constant ReportConstant;
		
		public string ClientId { get; set; }
		public string Description { get; protected set; }
		public string PeripheralId { get; set; }
		public string Name { get; set; }
		// Class of the report, at this time can be "SmartReport" for reports that are defined by XML file
		public string Class { get; set; } = null;

		// 8-bit flag value, used to specify the /options/ the host may use when requesting the report from the device,
		//     e.g., to read it /partially/, or in /Thin/ mode, when applicable.
		//     "Partial" flag can be used to read e.g. last 6 days out of 30, or any other report
		//       that has multiple entries..
		public byte GetFlags { get; set; }

		// '0x00': Default mode, the host can read one of the slots at a time. No additional information is transmitted,
		//            beyond packet loss report.
		// '0x01': Notification-Queue mode. There is no read by slot number in this mode, the device transmits it's entries
		//          as they become ready.
		// '0x02': Map mode, an entire report can be read in this mode, in one wraparound read. An entire report 
		//          is transmitted, if possible, regardless of how many packets it requires. Report remains latched
		//          while mapped in this mode, and will not change for periodic/hourly aggregation during a read transaction.
		// '0x03': Resource report mode, causes one of the reports to be transmitted to the host, in resource mode. Each
		//          one of the slots transmits a different resource that the device has at disposal.
		// '0x04': Enum report mode. Indicates to transmit a report in enum mode. The first byte of the report is
		//          the enum of the next  byte, and so on.
		// '0x05': Parameters included that are intended to reduce the footprint of the report, by removing some of the
		//          fields.

		// 8-bit flag value, returned by the device to indicate which additional mode the host is allowed to access.  Can be '0'
		//  Bit 7:4:   Not Used, Bit 3:0: Not used.
		public byte ReturnFlags { get; set; }

		// Report ID, unique per report
		public long DeviceReportId { get; set; }

		// Version number of the device constants, unique per version
		public long? BionicConstantsVersion { get; set; }

		public DateTime From { get; set; }
		public DateTime To { get; set; }
		public DateTime SyncedAt { get; set; }
		public byte[] Parameters { get; set; }

		private byte[] bulk;
		public byte[] Bulk {
			get => bulk;
			set => UpdateWithBulk(value);
		}

		// Navigation properties
		public virtual Client Client { get; set; }
		public virtual Peripheral Peripheral { get; set; }

		public Report()
		{
		}

		public Report(long rid) : this(BionicConstants.Instance.GetConstant("DEVICE_REPORTS", rid))
		{
		}

		public Report(string srid) : this(BionicConstants.Instance.GetConstant(srid))
		{
		}

		/// <summary>
		/// A null constant leaves DeviceReportId at 0 and Description and Name null instead of
		/// throwing.
		/// </summary>
		protected Report(Constant c)
		{
			ReportConstant = c;
			DeviceReportId = ReportConstant?.LongValue() ?? 0L;
			Description = ReportConstant?.Description;
			Name = ReportConstant?.Name;
		}

		static Report()
		{
			slogger = Manager.Instance.LoggerFactory.CreateLogger("Static.Report");
			reportTypes = new Dictionary<long, Type>();
			try
			{
				slogger.LogDebug("Setting up reports with reflection");
				// Loads the assembly named in the second comma-separated part of Report's
				// assembly-qualified name, which is the one holding Report itself.
				Assembly assembly = Assembly.Load(new AssemblyName(typeof(Report).AssemblyQualifiedName.Split(',')[1]));

				foreach (Type t in assembly.ExportedTypes)
				{
					// Only concrete types whose name ends in "Report" but does not start with
					// "Report" are taken, so Report itself is skipped.
					if (t.Name.EndsWith("Report") && !t.Name.StartsWith("Report") && !t.Name.StartsWith("JUnit") && !t.IsAbstract)
					{
						try
						{
							// Every candidate needs a public parameterless constructor; types
							// without one, or whose constructor throws, are logged and skipped.
							Report o = (Report)Activator.CreateInstance(t);
							// Dictionary.Add throws on a duplicate id, so a second type with the
							// same DeviceReportId is skipped by the catch and the first one found
							// wins.
							reportTypes.Add(o.DeviceReportId, t);
							slogger.LogDebug("Added {name} -> {rid}", o.GetType().Name, o.DeviceReportId);
						}
						catch (Exception e)
						{
							slogger.LogDebug(e, "Skipping report {name}, ", t.Name);
						}
					}
				}
			}
			catch (Exception e)
			{
				slogger.LogError(e, "Setting up reflection");

			}
		}

		public static Report ReportFromId(string constantName)
		{
			// this is a bit awkward but the name of the constant for the report might be given in short ( NAME ) or
			// long ( DEVICE_REPORT.NAME ) form.  The id() function will accept the name only as it will filter the type first
			constantName = constantName.StartsWith("DEVICE_REPORTS") ? constantName : "DEVICE_REPORTS." + constantName;
			// The constant name is always in long form by this point.
			Constant? c = BionicConstants.Instance.GetConstant(constantName);
			if (c != null)
			{
				// No bulk and no peripheral are given, so this returns an empty report of the
				// right type, or null if the id has no known type.
				return ReportFromBulk(c.LongValue(), null, null);
			}

			slogger.LogError("Unable to find value for {cn}", constantName);
			return null;
		}

		public static Report ReportFromId(long rid)
		{
			return ReportFromBulk(rid, null, null);
		}

		public static Report ReportFromBulk(long rid, byte[] bulk, Peripheral? peripheral)
		{
			Constant c = BionicConstants.Instance.GetConstant("DEVICE_REPORTS", rid);
			// Used only for logging; falls back to the numeric id when no constant is known.
			string name = c?.Name ?? rid.ToString() ?? "";
			Report report;
			// A constant carrying a report definition always becomes a SmartReport, even when a
			// compiled type is also registered for that id.
			if (c != null && c.ReportDef != null) {
				report = new SmartReport(c.FullName);
			} else {
				if (!reportTypes.TryGetValue(rid, out var t))
				{
					slogger.LogTrace("Report type not found for {name}", name);
					return null;
				}

				report = (Report)Activator.CreateInstance(t);
			}
			report.Peripheral = peripheral;
			report.PeripheralId = peripheral?.Id;
			report.ClientId = Manager.Instance?.CurrentClient?.Id;
			report.Id = Guid.NewGuid().ToString();
			// Assigning Bulk runs UpdateWithBulk, so the subclass decodes the data here and any
			// decode exception reaches the caller.
			if (bulk != null)
				report.Bulk = bulk;
			slogger.LogDebug("Mapping {name} to {xname}", name, report.GetType().Name);
			return report;
		}
	
		/// <summary>
		/// Matches on the exact type name, not the constant name; an unknown name yields a plain
		/// Report instead of null.
		/// </summary>
		public static Report ReportFromName(string name, byte[] bulk)
		{
			Type t = null;
			foreach (KeyValuePair<long, Type> kp in reportTypes)
			{
				if (kp.Value.Name.Equals(name))
				{
					t = kp.Value;
					break;
				}
			}

			Report report;
			if (t == (Type)null)
			{
				slogger.LogWarning("Report type not found for '{name}'", name);
				report = new Report();
			} else {
				report = (Report)Activator.CreateInstance(t);
			}
			// Sets the field directly, so the bulk is stored but not decoded;
			// UpdateFromInternalBulk decodes it later.
			report.bulk = bulk;
			slogger.LogDebug("Mapping '{name}' to '{xname}'", name, report.GetType().Name);
			return report;
		}

		public static List<Type> ReportTypes { get { return reportTypes.Values.ToList(); } }

		// Same as DeviceReportId
		public long ReportId { get { return DeviceReportId; } }

		/// <summary>
		/// Builds the request packet: command byte, report id, flags, then parameters, capped at 20
		/// bytes in all.
		/// </summary>
		public byte[] GetReportBuffer()
		{
			int paramLength =  Parameters != null ? Parameters.Length : 0;
			// The 20-byte cap leaves room for at most 17 parameter bytes; for example 25
			// parameters give a 20-byte buffer and 8 are dropped.
			byte[] buffer = new byte[Math.Min(3+paramLength, 20)];
			buffer[0] = BionicConstants.Instance.Common.CMD.DEVICE_REPORT;
			// Only the low byte of the id is sent; ids above 255 are truncated.
			buffer[1] = (byte)DeviceReportId;
			buffer[2] = GetFlags;
			if (Parameters != null && Parameters.Length > 0)
			{
				Buffer.BlockCopy(Parameters, 0, buffer, 3, Math.Min(17, paramLength));
			}

			return buffer;
		}
		
		public void UpdateFromInternalBulk()
		{
			UpdateWithBulk(Bulk);
		}

		protected virtual void UpdateWithBulk(byte[] bulk)
		{
			this.bulk = bulk;
		}

		public virtual string RenderToJson()
		{
			try
			{
				return ToJson();
			}
			catch (Exception e)
			{
				return " { \"error\":\"" + e.Message + "\", \"details\":\"" + e.StackTrace + "\"}";
			}
		}

		// serialize the content of the report to json
		public virtual void RenderToJson(FileStream stream)
		{
			try
			{
				ToJson(stream);
			}
			catch (Exception e)
			{
				// Disposing the writer also closes the caller's stream.
				using (StreamWriter stw = new StreamWriter(stream))
				{
					stw.Write(" { \"error\":\"" + e.Message + "\", \"details\":\"" + e.StackTrace + "\"}");
				}
			}
		}

		public virtual void RenderToHtml(FileStream fs, IEnumerable<XElement> heads = null, bool includeRawBulk = true)
		{

			if (heads == null)
				heads = DalrerenHtmlStyles.GetDalrerenHeads();
			XElement head = new XElement("head",
				new XElement("meta", new XAttribute("http-equiv","X-UA-Compatible"), new XAttribute("content", "IE=11"), ""),
				new XElement("meta", new XAttribute("charset", "UTF-8"), "")
			);
			foreach (XElement xe in heads)
			{
				head.Add(xe);
			}
			// Disposing the writer closes fs; Render relies on this happening within its own using
			// block.
			using (StreamWriter writer = new StreamWriter(fs))
			{
				// write begining of document
				writer.Write("<html>\n");
				writer.Write("<!-- Copyright (C) " + DateTime.UtcNow.Year + " Dalreren inc -->\n");
				writer.Write("<!-- " + DateTime.UtcNow.ToString("u") + "-->\n");

				// write head and body elements
				head.Save(writer);
				// Saving the body content as an XElement writes only that element; the body start
				// tag comes from whatever the element or heads contain.
				RenderToHtmlBodyContent().Save(writer);

				// write raw bulk as intext hex viewer
				if (includeRawBulk && bulk != null) {
					writer.Write("<h3>Raw data</h3>\n");
					// Skipped on a null bulk, since BufferToHtml reads buffer.Length.
					BufferToHtml(bulk, 10).Save(writer);
				}

				// finish document
				writer.Write("\n</body></html>");
			}
		}

		// subclasses should rewrite this method if they add other render possibilities than the default report.json
		public virtual XElement RenderToHtmlBodyContent()
		{
			return new XElement("pre", RenderToJson());
		}

		// Render a buffer as an in text hex editor
		private static XElement BufferToHtml(byte[] buffer, int rowLength) 
		{
			// set up css style for the view
			string bufferCss = @"
table.buffer {border-collapse: collapse; border: 1px solid black; }
table.buffer, td.buffer, th.buffer {font-family: ""Courier New"", Courier, monospace;}
td.buffer { text-align: center; vertical-align: middle; padding: 1px; width: 30px;}
tr.buffer:nth-child(even) {background - color: #f2f2f2;}
";

			XElement container = new XElement("div", new XElement("style", bufferCss));
			XElement table = new XElement("table", new XAttribute("class", "buffer"));
			container.Add(table);
			XElement headRow = new XElement("tr", new XAttribute("class", "buffer"));

			// make side for address
			headRow.Add(new XElement("th","#"));

			// side for Hex header
			for (int i = 0; i < rowLength; i++) {
				headRow.Add(new XElement("th", i.ToString() ?? ""));
			}

			// side for Ascii header
			for (int i = 0; i < rowLength; i++) {
				headRow.Add(new XElement("th", i.ToString() ?? ""));
			}

			table.Add(headRow);
			int bufferIndex = 0;

			while (bufferIndex < buffer.Length)
			{
				XElement tr = new XElement("tr", new XAttribute("class", "buffer"));
				tr.Add(new XElement("th", 
					bufferIndex.ToString().PadLeft(4, '0'),
					new XAttribute("class", "buffer")
					));

				List<XElement> la = new List<XElement>();

				// add hex
				int rowIndex = 0;
				while (bufferIndex < buffer.Length && rowIndex < rowLength)
				{
					byte b = buffer[bufferIndex++];
					string sb = b.ToString("X").PadLeft(2, '0');
					string bi = Convert.ToString(b, 2).PadLeft(8, '0');
					XAttribute tooltip = new XAttribute("title", "buffer[" + (bufferIndex-1) + "]=" + sb + "=" + b.ToString().PadLeft(3, '0') + "=" + bi);
					// Only printable ASCII is shown as a character; other bytes show a middle dot.
					if (b >= 32 && b <= 126)
					{
						tooltip.Value = tooltip.Value + "='" + (char)b + "'";
						la.Add(new XElement("td",
							((char)b).ToString() ?? "",
							tooltip,
							new XAttribute("class", "buffer")
						));
					} else
					{
						la.Add(new XElement("td",
							'·',
							tooltip,
							new XAttribute("class", "buffer")
						));
					}

					tr.Add(new XElement("td", sb, tooltip, new XAttribute("class", "buffer")));

					rowIndex++;
				}

				// Pads the last short row so the hex and character columns stay aligned.
				while (rowIndex < rowLength)
				{
			    	tr.Add(new XElement("td", "", new XAttribute("class", "buffer")));
			    	la.Add(new XElement("td", "", new XAttribute("class", "buffer")));
			    	rowIndex++;
				}

				tr.Add(la);

				table.Add(tr);

				// break out if we are done
				if (bufferIndex >= buffer.Length)
					break;
			}

			return container;
		}

		// if includeBulk, a raw bulk hex view of the entire report will be included in any output. 
		public virtual string[] Render(string fileBase, RenderDest renderDest, IEnumerable<XElement> heads, bool includeBulk)
		{
			// list of the files created by this method
			List<string> ls = new List<string>();

			// set up fileservice to handle IO for us, without it we don't know where to write to ( could use Assembly information, but lets make use of existing classes )
			IIOService iOService = Manager.Instance.GetService<IIOService>();

			// set up path to where the file should live
			string basePath = fileBase + PeripheralId + "." + ReportId.ToString();
			string htmlPath = basePath + ".html";

			// make html report file if RenderDest.HTML is set
			if ((renderDest & RenderDest.Html) > 0) {
				using (FileStream fs = iOService.CreateFileStream(htmlPath))
				{
					RenderToHtml(fs, heads, includeBulk);
				}
			}
			else
			{
				iOService.WriteTextToFile(htmlPath, "<html><p>Html rendering is disabled</p></html>");
			}

			ls.Add(htmlPath);

			// make json version if RenderDest.JSON is set
			if ((renderDest & RenderDest.Json) > 0) {
				string jsonPath = basePath + ".json";
				using (FileStream fs = iOService.CreateFileStream(jsonPath))
				{
					RenderToJson(fs);
				}
				ls.Add(jsonPath);
			}

			return ls.ToArray();
		}

		/// <summary>
		/// Flag values; combine them with bitwise or. Csv is defined but nothing here writes CSV.
		/// </summary>
		public enum RenderDest
		{
			Html = 0x01,
			Json = 0x02,
			Csv = 0x04,
			HtmlJson = Html | Json,
			HtmlCsv = Html | Csv,
			HtmlJsonCsv = Html | Json | Csv,
			JsonCsv = Json | Csv
		}

	}
}
