/*
 * Statistic section models that System.Text.Json serializes polymorphically. Each derived section
 * carries its own content: XML markup for a static view, durations per key for a doughnut chart,
 * or counts per time for a column chart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.PeripheralStatistics;

/// <summary>
/// Each derived type is written with its class name as the type discriminator. Reading such JSON
/// back as the base type produces the matching subclass.
/// </summary>
[JsonDerivedType(typeof(StaticStatisticSection), nameof(StaticStatisticSection))]
[JsonDerivedType(typeof(DoughnutChartStatisticSection), nameof(DoughnutChartStatisticSection))]
[JsonDerivedType(typeof(ColumnChartStatisticSection), nameof(ColumnChartStatisticSection))]
public class StatisticSection
{
    public string Name { get; set; }
}

public class StaticStatisticSection : StatisticSection
{
    /// <summary>
    /// The attribute only tells tooling that the string holds XML; nothing here parses or checks
    /// the markup.
    /// </summary>
    [StringSyntax(StringSyntaxAttribute.Xml)]
    public string ContentView { get; set; }
}

public class DoughnutChartStatisticSection : StatisticSection
{
    public List<KeyValuePair<string, TimeSpan>> ItemsSource { get; set; }

    /// <summary>
    /// Not serialized, so only the key/duration pairs reach JSON consumers.
    /// </summary>
    [JsonIgnore]
    public string[] Keys { get; set; }
}

public class ColumnChartStatisticSection : StatisticSection
{
    public List<KeyValuePair<DateTime, long>> ItemsSource { get; set; }
}
