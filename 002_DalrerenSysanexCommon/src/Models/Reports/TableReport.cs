using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Services.IOServices;
using Dalreren.Sysanex.Common.Utils;
using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Models.Reports;

/// <summary>
/// Base for reports whose content is a list of tables kept in ReportData["Tables"]. It renders
/// metadata, optional charts and tables to HTML, and writes each non-empty table to its own CSV
/// file.
/// </summary>
public abstract class TableReport : Report
{
    protected readonly ILogger logger;

    public TableReport(string rid) : base(rid)
    {
        logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
    }

    public TableReport() 
    {
        logger = Manager.Instance.LoggerFactory.CreateLogger(GetType());
    }
    
    /// <summary>
    /// Holds chart settings keyed by report Name, plus an optional "cdnjs" entry. When this is
    /// null, no charts are rendered.
    /// </summary>
    JsonObject? ReportChartConfig { get; set; }

    public void SetReportChartConfig(JsonObject obj)
    {
        ReportChartConfig = obj;
    }

    /// <summary>
    /// Replaces the "Tables" list with a new one on every call, so tables from an earlier bulk are
    /// dropped. Subclasses must call this before adding their own tables.
    /// </summary>
    protected override void UpdateWithBulk(byte[]? bulk)
    {
        base.UpdateWithBulk(bulk);

        // An already set Created is kept; only the unset default is replaced with the current UTC
        // time.
        if (Created == DateTime.MinValue)
        {
            Created = DateTime.UtcNow;
        }


        this.ReportData["Tables"] = new List<TableReport.Table>();
        this.ReportData["ClientId"] = ClientId ?? "N/A";
        this.ReportData["PeripheralId"] = PeripheralId ?? "N/A";
        this.ReportData["Created"] = Dalreren.Sysanex.Common.Utils.DateUtils.ToStringMs(Created);
        this.ReportData["ReportReturnFlags"] = ReturnFlags;
        this.ReportData["Class"] = GetType().Name;

        // A null bulk still yields one table with a single "No data" row, so the rendered report
        // always has content.
        if (bulk == null)
        {
            var table = new Table { Name = GetType().Name };
            table.Columns.Add(new TableReport.Table.Column { Title = "Message" });
            table.Rows.Add([new TableReport.Table.Cell("No data")]);
            Tables.Add(table);
        }
    }

    /// <summary>
    /// Get the tables with data from the table report
    /// </summary>
    [JsonIgnore]
    public List<Table> Tables => ReportData.ContainsKey("Tables") ? (List<Table>)ReportData["Tables"] : null!;

    /// <summary>
    /// Writes the base output first. When Csv is requested, it then writes one semicolon-separated
    /// file per non-empty table, e.g. "r.html" with table "Log" gives "r.Log.csv".
    /// </summary>
    public override string[] Render(string fileBase, RenderDest dest, IEnumerable<XElement>? heads, bool includeBulk = true)
    {
        var fileNames = new List<string>(base.Render(fileBase, dest, heads, includeBulk));

        if ((dest & RenderDest.Csv) == 0)
            return fileNames.ToArray();

        // The first base file name must contain ".html", because the table name is put in place of
        // that extension.
        var csvFileBase = fileNames[0];

        var ioService = Manager.Instance.GetService<IIOService>();

        foreach (var table in Tables)
        {
            if (table.RowCount == 0)
                continue;

            var csvName = csvFileBase.Replace(".html", "." + table.Name + ".csv");

            var sb3 = new System.Text.StringBuilder();

            sb3.Append(string.Join(";", table.GetColumnHeaders()) + "\r\n");

            for (var j = 0; j < table.RowCount; j++)
            {
                var row = table.Rows[j];

                for (var k = 0; k < row.Count; k++)
                {
                    if (k > 0)
                        sb3.Append(";");

                    // Cells are written through Cell.ToString, so the CSV holds the formatted text
                    // rather than the raw value.
                    sb3.Append(row[k]);
                }
                sb3.Append("\n");

                // Traces progress every 100 rows, starting with row 0.
                if (j % 100 == 0)
                    logger.LogTrace("line " + j);
            }

            logger.LogTrace("render variables -> " + csvName);

            ioService.WriteTextToFile(csvName, sb3.ToString());
            fileNames.Add(csvName);
        }

        return fileNames.ToArray();
    }

    public override XElement RenderToHtmlBodyContent()
    {
        this.logger.LogDebug("starting render to html");

        var reportBodyContent = new XElement("div",
            new XElement("h2", Name),
            new XElement("p", Description),
            new XElement("h3", "Report Metadata"));

        var head = new XElement("table");
        reportBodyContent.Add(head);

        // Every ReportData entry except the three skipped keys becomes one metadata row, so values
        // decoded by subclasses show up here too.
        foreach (var key in ReportData.Keys)
        {
            if (key == "Tables" || key == "Bulk" || key == "Metadata")
                continue; // don't render these for now

            head.Add(new XElement("tr",
                new XElement("th", key),
                new XElement("td", HtmlValue(key))));
        }

        if (ReportChartConfig != null)
        {
             var charts = this.CreateCharts();
             if (charts != null)
             {
                 reportBodyContent.Add(charts);
             }
        }
        
        // Now add any tables we might have
        if (Tables != null && Tables.Count > 0)
        {
            foreach (var table in Tables)
            {
                var nrOfRows = table.RowCount;

                // The heading shows the row count, e.g. "Log(12)". Empty tables still get a
                // heading and description but no table element.
                reportBodyContent.Add(new XElement("h3",$"{table.Name}({nrOfRows})"));

                if (!string.IsNullOrEmpty(table.Description))
                    reportBodyContent.Add(new XElement("p", table.Description));

                if (nrOfRows == 0)
                    continue;

                var tableTag = new XElement("table");
                reportBodyContent.Add(tableTag);

                var header = new XElement("tr");
                tableTag.Add(header);

                foreach (var colHeader in table.GetColumnHeaders())
                {
                    header.Add(new XElement("th", colHeader));
                }

                for (int row = 0; row < nrOfRows; row++)
                {
                    var rowTag = new XElement("tr");
                    foreach (var cell in table.Rows[row])
                    {
                        rowTag.Add(new XElement("td", cell.ToString()));
                    }

                    tableTag.Add(rowTag);
                }
            }
        }

        return reportBodyContent;
    }

    

    /// <summary>
    /// Uses the config entry under this report's Name. Every column of every table becomes one
    /// dataset named after its header; null is returned when there is no config or no entry.
    /// </summary>
    internal XElement? CreateCharts()
    {
        if (ReportChartConfig != null)
        {
            JsonNode? reportConfig = ReportChartConfig[Name];
            if (reportConfig != null)
            {
                var chartjsHelper = new ChartJsHelper((JsonObject)reportConfig);

                var cdnjs = ReportChartConfig["cdnjs"]?.ToString();
                if (cdnjs != null)
                {
                    chartjsHelper.ChartJSCdnjs = cdnjs;
                }


                foreach (var table in Tables)
                {
                    var headers = table.GetColumnHeaders();
                    for (var colNr = 0; colNr < headers.Count; colNr++)
                    {
                        var colName = headers[colNr];
                        var values = new List<double>();

                        foreach (var row in table.Rows)
                        {
                            // Cells that are missing or have no numeric value are skipped.
                            var number = colNr < row.Count ? row[colNr].GetDouble() : null;
                            if (number.HasValue)
                                values.Add(number.Value);
                        }
 
                        chartjsHelper.Datasets.Add(colName, values);
                    }
                }

                return chartjsHelper.GenerateHtmlPart();
            }
        }

        return null;
    }

    /// <summary>
    /// Get a "proper" value for the key, a "proper" value has
    /// had its Datetime values converted to their native format instead of lazy
    /// json, but anything else is returned as is if possible.
    /// The json object value is converted to string.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private string HtmlValue(string key)
    {
        // Any error while reading or formatting becomes the cell text, so one bad entry does not
        // stop the render.
        try
        {
            var value = this.ReportData[key];
            return ProperValue(value);
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Turns a metadata value into display text: null becomes "null", DateTime uses the millisecond
    /// format, dictionaries become JSON, and blank text becomes "&lt;empty&gt;".
    /// </summary>
    private string ProperValue(object? value)
    {
        try
        {
            if (value is Table.Cell cell)
            {
                return cell.ToString()!;
            }

            string? val = null;
            if (value == null)
                val = "null";
            else if (value is DateTime dt)
                val = Dalreren.Sysanex.Common.Utils.DateUtils.ToStringMs(dt);
            else if (value is Dictionary<string, object>)
            {
                try
                {
                    val = JsonSerializer.Serialize(value);
                }
                catch (Exception ex)
                {
                    val = ex.Message;
                }
            }

            val ??= value.ToString();

            if (string.IsNullOrWhiteSpace(val))
                val = "<empty>";

            // NUL is not a valid XML character and the text goes into an XElement, so it is
            // removed.
            if (val.Contains('\0'))
                val = val.Replace("\0", "");

            return val;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }
    
    /// <summary>
    /// A Report Table is a list of columns and a list of rows where rows and columns
    /// can contain a value and a formatted value. 
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Table layouts to help chart renderers, ie charts js
        /// </summary>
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

        /// <summary>
        /// A column for a table
        /// </summary>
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
            /// A column for a report based of a smart report CSV structure
            /// </summary>
            /// <param name="colDef"></param>
            public Column(ColumnDef colDef)
            {
                ColumnDef = colDef;
                Title = colDef.Name;
                DataType = colDef.GetCSDataType();
            }

            /// <summary>
            /// The name/title of the column
            /// </summary>
            public string Title { get; set; }

            public Type DataType { get; set; } = typeof(string);

            /// <summary>
            /// Optional reference to a Smart report columndef
            /// </summary>
            public ColumnDef? ColumnDef { get; private set; }
        }

        /// <summary>
        /// A cell, which is the cell value (object) and a string that might be formatted
        /// </summary>
        public class Cell
        {
            /// <summary>
            /// Create a cell with a value and a formatted value
            /// </summary>
            /// <param name="value"></param>
            /// <param name="formattedValue"></param>
            public Cell(object value, string? formattedValue)
                : this(null, value, formattedValue)
            {
            }

            public Cell(object value)
                : this(null, value, null)
            {
            }

            public Cell(ColumnDef? col, object? value, string? formattedValue)
            {
                this.ColumnDef = col;
                this.Value = value;
                // Falls back to the value's string form, which is empty for a null value.
                this.FormattedValue = formattedValue ?? Convert.ToString(value);
            }

            /// <summary>
            /// Optional reference to a Smart report columndef
            /// </summary>
            public ColumnDef? ColumnDef { get; private set; }

            /// <summary>
            /// The value for this cell
            /// </summary>
            public object? Value { get; }

            /// <summary>
            /// A formatted value
            /// </summary>
            public string? FormattedValue { get; set; }

            public override string ToString()
            {
                return FormattedValue ?? Convert.ToString(Value);
            }

            /// <summary>
            /// Returns a number for charting. Numbers are converted with '.' as the decimal
            /// separator and DateTime as epoch milliseconds. Any other type, or a failed
            /// conversion, gives null.
            /// </summary>
            public double? GetDouble()
            {
                var separator = new NumberFormatInfo { NumberDecimalSeparator = "." };

                try
                {
                    return Value switch
                    {
                        _ when NumberUtils.IsNumber(Value) 
                            => Convert.ToDouble(
                                Value, separator),
                        DateTime cellValue 
                            => DateUtils.DateTimeToEpocMs(cellValue),
                        _ => null
                    };
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A table contains a list of columns, a list of rows and optionally a list of metadata
        /// which can be used to annotate the table in a report. Metadata is not shown directly in
        /// the report but can be used to group columns in a rendering or for documenting the table
        /// </summary>
        public TableType TypeId { get; internal set; } = TableType.Column;

        public string? Name { get; internal set; }

        /// <summary>
        /// Lower-case layout name, e.g. Areaspline gives "areaspline".
        /// </summary>
        public string Type => TypeId.ToString().ToLower();

        public int RowCount => Rows.Count;

        public List<string> GetColumnHeaders()
        {
            var result = new List<string>();
            foreach (var column in Columns)
                result.Add(column.Title);
            return result;
        }

        public string? Description { get; internal set; }

        public Dictionary<string, object> Metadata { get; internal set; } = [];

        public List<Column> Columns { get; internal set; } = [];

        /// <summary>
        /// Each row lists its cells in column order. A row can be shorter than Columns when
        /// decoding reached the end of the buffer.
        /// </summary>
        public List<List<Cell>> Rows { get; internal set; } = [];
    }
}
