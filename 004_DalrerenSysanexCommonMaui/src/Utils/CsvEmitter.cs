/*
 * Replays CSV text as a timed stream. The first line holds the column names, and each later line
 * is emitted once per interval on the given scheduler, which defaults to the task pool. Numeric
 * cells are grouped by column name, so subscribers get one inner stream per column with its values
 * in row order. The shared stream starts on the first subscription and ends after the last row.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Globalization;

namespace Dalreren.Sysanex.Common.Maui.Utils;

public class CsvEmitter
{
    private readonly string csvContent;
    private readonly TimeSpan interval;
    private readonly IScheduler scheduler;

    public CsvEmitter(string csvContent, TimeSpan interval, IScheduler? scheduler = null)
    {
        this.csvContent = csvContent ?? string.Empty;
        this.interval = interval;
        this.scheduler = scheduler ?? TaskPoolScheduler.Default;
    }

    public static CsvEmitter FromFile(string filePath, TimeSpan interval, IScheduler? scheduler = null)
    {
        string content = File.Exists(filePath) ? File.ReadAllText(filePath) : string.Empty;
        return new CsvEmitter(content, interval, scheduler);
    }

    public IObservable<IGroupedObservable<string, double>> CreateStream()
    {
            // Splitting on both CR and LF while dropping empty entries treats CRLF as one break
            // and skips blank lines, so row indices count only non-empty lines.
            string[] lines = csvContent.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0)
                return Observable.Publish(Observable.Empty<IGroupedObservable<string, double>>());

            string[] headers = lines[0].Split(',');

            // The timer index i maps to lines[i + 1], which skips the header. Take stops after the
            // last data row, so three lines give two ticks.
            return Observable.Interval(interval, scheduler)
                .Take(lines.Length - 1)
                .Select(i => ParseLine(lines[(int)i + 1], headers))
                .SelectMany(dict => dict.Select(kvp => new { kvp.Key, kvp.Value }))
                .GroupBy(x => x.Key, x => x.Value)
                .Publish()
                .RefCount(); // transform IConnectableObservable -> hot IObservable
    }

    private static IDictionary<string, double> ParseLine(string line, string[] headers)
    {
        var dict = new Dictionary<string, double>(headers.Length, StringComparer.Ordinal);

        if (string.IsNullOrWhiteSpace(line))
            return dict;

        string[] tokens = line.Split(',');
        for (int i = 0; i < headers.Length && i < tokens.Length; i++)
        {
            if (double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                dict[headers[i]] = value;
            }
        }

        return dict;
    }
}
