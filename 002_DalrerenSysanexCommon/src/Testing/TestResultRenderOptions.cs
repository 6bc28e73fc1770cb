/*
 * Holds the display options for a rendered test result (plot type, unit, labels, line style,
 * number format and markup blocks) and stores them as Brotli-compressed JSON. Compress and
 * Decompress are inverses that map null to null, enums are written by name, and the defaults below
 * match the fallbacks TestResult.ApplyRootTestResultData uses when no test is set.
 */
using Dalreren.Sysanex.Common.Testing.TestResultData;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Testing;

public class TestResultRenderOptions
{
    [JsonConverter(typeof(JsonStringEnumConverter<PlotType>))]
    public PlotType PlotType { get; set; }

    public string? PlotLabelX { get; set; }
    public string? PlotLabelY { get; set; }
    public string? PlotLegend { get; set; }

    public bool ShouldFail { get; set; }
    public string[]? Head { get; set; }
    public string[]? MarkupPreface { get; set; }
    public string[]? MarkupAbstract { get; set; }
    public string[]? MarkupPostface { get; set; }

    public static byte[]? Compress(TestResultRenderOptions? renderOptions)
    {
        if (renderOptions == null) return null;

        var json = JsonSerializer.Serialize(renderOptions);
        var jsonBytes = Encoding.UTF8.GetBytes(json);
        using var compressedStream = new MemoryStream();
        // Closing the Brotli stream before ToArray writes its last block.
        using (var brotli = new BrotliStream(compressedStream, CompressionLevel.Optimal))
        {
            brotli.Write(jsonBytes, 0, jsonBytes.Length);
        }

        return compressedStream.ToArray();
    }

    public static TestResultRenderOptions? Decompress(byte[]? compressed)
    {
        if (compressed == null) return null;

        using var inMem = new MemoryStream(compressed);
        using var decompStream = new BrotliStream(inMem, CompressionMode.Decompress);
        using var reader = new StreamReader(decompStream, Encoding.UTF8);
        var json = reader.ReadToEnd();

        // Uses default options, so properties missing from the JSON keep the defaults declared
        // below.
        return JsonSerializer.Deserialize<TestResultRenderOptions>(json);
    }
    public bool OutputIncludeTestHeader { get; set; } = true;
    public bool OutputIncludeTestRunInfo { get; set; } = true;
    public bool OutputIncludeTestRunSummary { get; set; } = true;

    [JsonConverter(typeof(JsonStringEnumConverter<PlotUnit>))]
    public PlotUnit PlotUnit { get; set; } = PlotUnit.Milliseconds;
    /// <summary>
    /// A byte, so tension ranges from 0 to 255.
    /// </summary>
    public byte? PlotLineTension { get; set; } = 100;
    public bool? PlotSteppedLine { get; set; } = false;
    public bool? PlotFill { get; set; } = false;
    public string? PlotBorderColor { get; set; } = "auto";
    public byte? PlotBorderDashLength { get; set; } = 0;
    public byte? PlotBorderDashGapLength { get; set; } = 0;
    /// <summary>
    /// A .NET numeric format string; "F2" prints 3.14159 as "3.14".
    /// </summary>
    public string? PlotRealStringFormat { get; set; } = "F2";
}
