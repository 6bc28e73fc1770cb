/*
 * Batch of synced data from one client: clients, peripherals, events, variables, documents,
 * reports and test results, with JSON field names set by attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Models;

public class SyncPacket
{
    private string id;

    [JsonPropertyName("id")]
    public string Id
    {
        // When no id is set, one is built from ClientId and Created and then cached, for example
        // SyncPacket-c1- followed by Created as yyyy-MM-dd_HH:mm:ss. Later changes to ClientId or
        // Created leave the id as it is. Setting it to null or empty makes the next read build it
        // again.
        get
        {
            if (string.IsNullOrEmpty(id))
            {
                id = $"SyncPacket-{ClientId}-{Created:yyyy-MM-dd_HH:mm:ss}";
            }
            return id;
        }
        set
        {
            id = value;
        }
    }

    /// <summary>
    /// Has no getter: a JSON field named at only sets Created, and the property is excluded from
    /// the database mapping.
    /// </summary>
    [NotMapped]
    [Obsolete("This property is obsolete, use Created instead. Only here for backwards compatability.")]
    [JsonPropertyName("at")]
    public DateTime At
    {
        set => Created = value;
    }

    [JsonPropertyName("created")]
    public DateTime Created { get; set; }

    [JsonPropertyName("clientId")]

    public string ClientId { get; set; }

    /// <summary>
    /// The lists start empty, so a packet with nothing to sync still holds empty collections rather
    /// than null.
    /// </summary>
    [JsonPropertyName("clients")]
    public List<Client> Clients { get; set; } = new();

    [JsonPropertyName("peripherals")]
    public List<Peripheral> Peripherals { get; set; } = new();

    [JsonPropertyName("events")]
    public List<Event> Events { get; set; } = new();

    [JsonPropertyName("variables")]
    public List<Variable> Variables { get; set; } = new();

    [JsonPropertyName("documents")]
    public List<Document> Documents { get; set; } = new();

    [JsonPropertyName("reports")]
    public List<Report> Reports { get; set; } = new();

    [JsonPropertyName("testSuiteResults")]
    public List<TestSuiteResult> TestSuiteResults { get; set; } = new();

    [JsonPropertyName("testResults")]
    public List<TestResult> TestResults { get; set; } = new();
}
