/*
 * Base for reports whose content is a list of tables kept in ReportData under "Tables", rendered
 * to HTML, to per-table CSV files and, optionally, to charts. UpdateWithBulk fills the common
 * metadata entries and creates a new empty table list, so subclasses must call it before adding
 * tables; a null bulk yields a single placeholder table. Render writes one semicolon-separated CSV
 * file for each non-empty table next to the HTML index file. RenderToHtmlBodyContent lists the
 * metadata entries, then the charts, then each table. Cells carry the raw value, its display text
 * and the column definition they came from.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Dalreren.Sysanex.Common.Services.IOServices;
using Dalreren.Sysanex.Common.Utils;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Authentication;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models.Reports;

namespace Dalreren.Sysanex.Common.Models.Reports;

public abstract class TableReport : Report
{
    protected readonly ILogger logger;

    public TableReport(string rid) : base(rid)
    {
        // The logger category is the concrete runtime type, not TableReport.
        this.logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
    }

    public TableReport() : base()
    {
        this.logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
    }

    /// <summary>
    /// Set through SetReportChartConfig; charts are built only when this is non-null.
    /// </summary>
    JsonObject ReportChartConfig { get; set; }


    public void SetReportChartConfig(JsonObject obj)
    {
        ReportChartConfig = obj;
    }

    protected override void UpdateWithBulk(byte[] bulk)
    {
        base.UpdateWithBulk(bulk);
        // Created is stamped with the current UTC time only while it is still unset.
        if (Created == DateTime.MinValue)
        {
            Created = DateTime.UtcNow;
        }
        // Each call replaces the table list, so tables added before are dropped.
        ReportData["Tables"] = new List<Table>();
        ReportData["ClientId"] = ClientId ?? "N/A";
        ReportData["PeripheralId"] = PeripheralId ?? "N/A";
        ReportData["Created"] = Created.ToStringMs();
        ReportData["ReportReturnFlags"] = ReturnFlags;
        ReportData["Class"] = GetType().Name;

        // Without bulk, a placeholder table named after the class holds one Message column and one
        // "No data" row.
        if (bulk == null)
        {
            var table = new Table
            {
                Name = GetType().Name
            };

            table.Columns.Add(new() { Title = "Message" });
            table.Rows.Add([new("No data")
                    ]);
            Tables.Add(table);
        }
    }


    [JsonIgnore]
    public List<Table> Tables
    {
        get
        {
            // Returns null until UpdateWithBulk has stored the list.
            if (!ReportData.TryGetValue("Tables", out object value))
            {
                return null;
            }

            return (List<Table>)value;
        }
    }


    public class Table
    {
        public enum TableType
        {
            Bar,
            Column,
            Line,
            Scatter,
            Area,
            Areaspline,
            Pie,
            Spline
        }
        public string Name { get; internal set; }
        /// <summary>
        /// Lowercase name of TypeId; for example, Areaspline gives "areaspline".
        /// </summary>
        public string Type => TypeId.ToString().ToLower();
        public int RowCount => Rows.Count;

        public List<string> GetColumnHeaders()
        {
            List<string> headers = [];
            foreach (var c in Columns)
            {
                headers.Add(c.Title);
            }
            return headers;
        }

        public TableType TypeId { get; internal set; } = TableType.Column;
        public string Description { get; internal set; }
        public Dictionary<string, object> Metadata { get; internal set; } = [];
        public List<Column> Columns { get; internal set; } = [];

        /// <summary>
        /// x first, y second ..like (0, 2),(0, 2),(0, 3)
        /// </summary>
        public List<List<Cell>> Rows { get; internal set; } = [];

        public class Column
        {
            public Column()
            {
            }

            public Column(string title, Type dataType)
            {
                Title = title;
                DataType = dataType;
            }

            /// <summary>
            /// Title and DataType come from the definition's Name and from GetCSDataType, which
            /// throws for an unknown Datatype.
            /// </summary>
            public Column(ColumnDef colDef)
            {
                ColumnDef = colDef;
                Title = colDef.Name;
                DataType = colDef.GetCSDataType();
            }

            public string Title { get; set; }
            public ColumnDef ColumnDef { get; private set; }
            public Type DataType { get; set; } = typeof(string);
        }

        public class Cell
        {
            public Cell(ColumnDef col, object value, string formattedValue)
            {
                ColumnDef = col;
                Value = value;
                // A null display text falls back to the value's string form.
                FormattedValue = formattedValue ?? Convert.ToString(value);
            }

            public ColumnDef ColumnDef { get; private set; }
            public object Value { get; private set; }
            public string FormattedValue { get; set; }

            public Cell(object value) : this(null, value, null)
            {
            }

            public Cell(object value, string formattedValue) : this(null, value, formattedValue)
            {
            }

            public override string ToString()
            {
                return FormattedValue ?? Convert.ToString(Value);
            }

            public double? GetDouble()
            {
                try
                {
                    // Numbers convert with "." as the decimal separator and a DateTime becomes
                    // epoch milliseconds; anything else, or any conversion error, gives null.
                    if (Value.IsNumber())
                    {
                        var formatProvider = new System.Globalization.NumberFormatInfo()
                        {
                            NumberDecimalSeparator = "."
                        };

                        return Convert.ToDouble(Value, formatProvider);
                    }
                    else if (Value is DateTime time)
                    {
                        return time.DateTimeToEpocMs();
                    }
                }
                catch
                {

                }
                return null;
            }
        }

        public Table()
        {
        }
    }

    public override string[] Render(string fileBase, RenderDest dest,
        IEnumerable<XElement> heads, bool includeBulk = true)
    {
        List<string> result = new(base.Render(fileBase, dest, heads, includeBulk));
        if (dest.HasFlag(RenderDest.Csv))
        {
            // The first path from the base render is the index HTML file, whose name the CSV files
            // are built from.
            var indexFile = result[0];
            var io  = Manager.Instance.GetService<IIOService>();
            foreach (var table in Tables)
            {
                if (table.RowCount == 0)
                {
                    continue;
                }
                // For an index file "r1.html" and a table "Events", the CSV path is
                // "r1.Events.csv".
                var f = indexFile.Replace(".html", "." + table.Name + ".csv");
                StringBuilder sb = new();
                // The header line ends with \r\n, while data rows end with \n.
                sb.Append($"{string.Join(";", table.GetColumnHeaders())}\r\n");

                for (int y = 0; y < table.RowCount; y++)
                {
                    var cells = table.Rows[y];

                    for (int i = 0; i < cells.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append(';');
                        }
                        sb.Append(cells[i].ToString());
                    }
                    sb.Append("\n");
                    // Traces progress at rows 0, 100, 200 and so on.
                    if (y % 100 == 0)
                    {
                        logger.LogTrace("line " + y);
                    }
                }
                logger.LogTrace("render variables -> " + f);
                io.WriteTextToFile(f, sb.ToString());
                result.Add(f);
            }

        }

        return result.ToArray();
    }

    public override XElement RenderToHtmlBodyContent()
    {
        logger.LogDebug("starting render to html");
        var b = new XElement("div", new XElement("h2", this.Name), new XElement("p", this.Description),
            new XElement("h3", "Report Metadata"));
        var c = new XElement("table");
        b.Add(c);
        foreach (var i in this.ReportData.Keys)
        {
            // Tables, Bulk and Metadata entries are skipped here; tables get their own section
            // below.
            if (i.Equals("Tables") || i.Equals("Bulk") || i.Equals("Metadata"))
                continue;
            c.Add(new XElement("tr", new XElement("th", i), new XElement("td", HtmlValue(i))));
        }

        if (ReportChartConfig != null)
        {
            var charts = CreateCharts();
            if (charts != null)
            {
                b.Add(charts);
            }



        }

        if (this.Tables != null && this.Tables.Count > 0)
        {

            foreach (var e in this.Tables)
            {
                var count = e.RowCount;
                b.Add(new XElement("h3", e.Name + "(" + count + ")"));
                if (!string.IsNullOrEmpty(e.Description))
                    b.Add(new XElement("p", e.Description));
                // An empty table keeps its heading but gets no table element.
                if (count == 0)
                    continue;

                var table = new XElement("table");
                b.Add(table);
                var row0 = new XElement("tr");
                table.Add(row0);
                foreach (var j in e.GetColumnHeaders())
                {
                    row0.Add(new XElement("th", j));
                }

                for (int i = 0; i < count; i++)
                {
                    var row = new XElement("tr");
                    foreach (var col in e.Rows[i])
                    {
                        row.Add(new XElement("td", col.ToString()));
                    }
                    table.Add(row);
                }
            }

        }


        return b;
    }

    /// <summary>
    /// The config is looked up by this report's Name. Every column of every table becomes one chart
    /// dataset of the cell values that convert to double.
    /// </summary>
    internal XElement CreateCharts()
    {
        if (ReportChartConfig != null)
        {
            var node = (JsonObject)ReportChartConfig[this.Name];
            if (node != null)
            {
                var helper = new ChartJsHelper(node);
                // An optional top-level "cdnjs" entry overrides the helper's ChartJSCdnjs.
                var cdnjs = ReportChartConfig["cdnjs"]?.ToString();
                if (cdnjs != null)
                {
                    helper.ChartJSCdnjs = cdnjs;
                }
                foreach (Table table in Tables)
                {
                    var headers = table.GetColumnHeaders();

                    for (int i = 0; i < headers.Count; i++)
                    {
                        var columnName = headers[i];
                        List<double> values = [];
                        foreach (var row in table.Rows)
                        {
                            // Cells that are missing or have no numeric value are skipped.
                            var d = i < row.Count ? row[i].GetDouble() : null;
                            if (d.HasValue)
                            {
                                values.Add(d.Value);
                            }
                        }
                        // Each column adds one dataset keyed by its header; a column with no
                        // numeric cells still adds an empty list.
                        helper.Datasets.Add(columnName, values);
                    }

                }

                XElement chartHtmlPart = helper.GenerateHtmlPart();
                return chartHtmlPart;
            }


        }
        return null;
    }

    private string HtmlValue(string key)
    {
        // Any failure in reading or formatting the value shows up as the exception message.
        try
        {
            var value = ReportData[key];
            return ProperValue(value);
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }

    private string ProperValue(object value)
    {
        try
        {
            // Cells use their display text; null shows as "null", a DateTime uses ToStringMs,
            // dictionaries are serialized to JSON, and other values use ToString.
            if (value is Table.Cell cell)
            {
                return cell.ToString();
            }
            string answer = null;

            if (value is null)
            {
                answer = "null";
            }
            else if (value is DateTime)
            {
                var dt = (DateTime)value;
                answer = dt.ToStringMs();
            }
            else if (value is Dictionary<string, object>)
            {
                try
                {
                    answer = JsonSerializer.Serialize(value);
                }
                catch (Exception e)
                {
                    answer = e.Message;
                }
            }

            if (answer == null)
                answer = value.ToString();

            // Blank results show as "<empty>" so the table cell is not left blank.
            if (string.IsNullOrWhiteSpace(answer))
                answer = "<empty>";

            // remove byte arrays, for some reason only show up blank in xml. me sad
            if (answer.Contains("\0"))
                answer = answer.Replace("\0", "");
            return answer;
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }
}
