/*
 * Turns a JSON chart description into an HTML fragment that draws Chart.js charts in the browser.
 * The constructor stores the JSON and lets a "cdnjs" entry replace the default script URL. The
 * caller then fills Datasets with named number lists. GenerateHtmlPart writes those lists into the
 * chart JSON, then emits a heading, description, canvas and inline script for each entry in
 * "charts".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Utils {
    public class ChartJsHelper {
        public string ChartJSCdnjs { get; set; } = "https://cdnjs.cloudflare.com/ajax/libs/Chart.js/2.7.3/Chart.bundle.js";
        public bool DebugOutput { get; set; }
        public JsonObject Json { get; }
        public Dictionary<string, List<double>> Datasets { get; set; } = new Dictionary<string, List<double>>();

        public ChartJsHelper(string inputJsonFile) {
            string json = File.ReadAllText(inputJsonFile);
            Json = JsonSerializer.Deserialize<JsonObject>(json);
            // The lookup is null-safe here, but GenerateHtmlPart later reads Json["charts"]
            // directly and throws if the JSON is null or that entry is missing.
            ChartJSCdnjs = Json?["cdnjs"]?.ToString() ?? ChartJSCdnjs;
        }

        public ChartJsHelper(JsonObject jsonObject) {
            Json = jsonObject;
            ChartJSCdnjs = Json?["cdnjs"]?.ToString() ?? ChartJSCdnjs;
        }

        public XElement GenerateHtmlPart() {
            var xmlJqueryAndChart = new XElement("div");
            // The placeholder text gives the script element content, so it is not written as an
            // empty self-closing tag.
            xmlJqueryAndChart.Add(new XElement("script", new object[] { "/* */", new XAttribute("src", ChartJSCdnjs) }));

            foreach (var chart in Json["charts"]!.AsArray()) {
                var data = chart["data"];
                var xLabel = data!["label"]?.ToString();

                var title = chart!["heading"]?.ToString();
                var description = chart!["description"]?.ToString();
                if (title != null)
                    xmlJqueryAndChart.Add(new XElement(chart["headingType"]?.ToString() ?? "h3", title));

                if (description != null)
                    xmlJqueryAndChart.Add(new XElement(chart["descriptionType"]?.ToString() ?? "p", description));

                // Each dataset node is changed in place, so Json itself is altered and a second
                // call works on the already-filled data.
                foreach (JsonNode? dataset in data["datasets"]!.AsArray()) {
                    var datasetLabel = dataset!["label"]?.ToString();
                    var datasetXLabel = dataset!["xlabel"]?.ToString();
                    var datasetYLabel = dataset!["ylabel"]?.ToString();

                    // A dataset naming both xlabel and ylabel becomes a list of {x, y} points, but
                    // only when both lists exist and have equal counts. For example, X [1,2] and Y
                    // [5,7] give [{x:1,y:5},{x:2,y:7}]; a count mismatch leaves data untouched.
                    if (datasetXLabel != null && datasetYLabel != null) {
                        var datasetX = Datasets.ContainsKey(datasetXLabel) ? Datasets[datasetXLabel] : null;
                        var datasetY = Datasets.ContainsKey(datasetYLabel) ? Datasets[datasetYLabel] : null;

                        if (datasetX != null && datasetY != null && datasetX.Count == datasetY.Count) {
                            var xyData = new JsonArray();
                            for (var i = 0; i < datasetX.Count; i++) {
                                var jo = new JsonObject {
                                    ["x"] = datasetX[i],
                                    ["y"] = datasetY[i]
                                };
                                xyData.Add(jo);
                            }

                            dataset["data"] = xyData; //Replacing old Y datasetList with the new that also includes X values
                        }
                    }
                    else if (datasetLabel != null && Datasets.TryGetValue(datasetLabel, out var values))
                        dataset!["data"] = new JsonArray(values.Select(x => JsonValue.Create(x)).ToArray());


                    // The axis labels are set inside the dataset loop, so they are rewritten once
                    // per dataset with the same values.
                    if (xLabel != null && Datasets.ContainsKey(xLabel.ToString()))
                        data["labels"] = new JsonArray(Datasets[xLabel.ToString()].Select(x => JsonValue.Create(x)).ToArray());
                }

                // The leading underscore makes the id a valid JavaScript identifier even when the
                // GUID's hex text starts with a digit.
                var chartNameNoIdentifiers = "_" + Guid.NewGuid().ToString().Replace("-", "");
                var xmlDivWithCanvas = new XElement("div");
                xmlDivWithCanvas.Add(new XElement("canvas", new object[] { "&nbsp;", new XAttribute("id", chartNameNoIdentifiers) }));
                xmlJqueryAndChart.Add(xmlDivWithCanvas);

                var jsonChartConfig = JsonSerializer.Serialize(chart);
                var sb = new StringBuilder();
                // The chart is serialized twice: once to JSON text, then again into a quoted
                // JavaScript string literal that JSON.parse reads back.
                sb.AppendLine("\nvar " + chartNameNoIdentifiers + "_config = JSON.parse(" + JsonSerializer.Serialize(jsonChartConfig) + ");");
                sb.AppendLine("new Chart(document.getElementById('" + chartNameNoIdentifiers + "').getContext('2d'), " + chartNameNoIdentifiers + "_config);");
                xmlDivWithCanvas.Add(new XElement("script", sb.ToString()));
                // Shows the chart JSON after the datasets were substituted, not the original
                // input.
                if (DebugOutput)
                    xmlDivWithCanvas.Add(new XElement("pre", JsonSerializer.Serialize(chart, new JsonSerializerOptions { WriteIndented = true })));
            }

            return xmlJqueryAndChart;
        }
    }
}
