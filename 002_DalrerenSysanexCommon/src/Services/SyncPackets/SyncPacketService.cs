using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Services.SyncPackets;

/// <summary>
/// Provides functionality for synchronizing data packets between the application's database and external services
/// or storage.
/// </summary>
/// <remarks>SyncPacketService enables creation, serialization, compression, and management of sync packets that
/// encapsulate various data entities such as clients, events, variables, documents, reports, and test results. It is
/// intended for scenarios where portable, compressed data transfer and synchronization are required between local and
/// remote systems. All methods operate on the application's configured database context.</remarks>
public class SyncPacketService : ISyncPacketService
{
    /// <summary>
    /// Used by ConvertToJson and when reading packets. IgnoreCycles writes null in place of a
    /// back-reference between entities instead of throwing. WhenWritingDefault leaves out nulls,
    /// zeros and false values, and these read back as the same defaults. Names are written in
    /// camelCase but matched case-insensitively on read.
    /// </summary>
    private JsonSerializerOptions JsonSerializerOptions { get; } = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReferenceHandler = ReferenceHandler.IgnoreCycles,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
        PropertyNameCaseInsensitive = true,
        WriteIndented = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };

    /// <summary>
    /// Creates a new sync packet containing the latest unsynchronized entities from the application database.
    /// </summary>
    /// <remarks>The returned sync packet includes the most recent batch of unsynchronized events,
    /// variables, documents, reports, and test suite results from the database, as well as all unsynchronized clients
    /// and peripherals. The operation is performed synchronously and reads data from all relevant tables. This method
    /// is typically used to prepare a bundle of pending changes for synchronization with a remote server.</remarks>
    /// <returns>A <see cref="SyncPacket"/> object that includes collections of unsynchronized clients, peripherals, events,
    /// variables, documents, reports, test suite results, and test results. If no unsynchronized data is available, the
    /// returned collections may be empty.</returns>
    public SyncPacket CreateSyncPacketFromDatabase()
    {
        // The context is disposed when this method returns, so the returned entities are no longer
        // tracked. MarkSyncedDataAsPushedAsync attaches them to a new context.
        using var context = Manager.Instance.GetContext();

        // The highest bit of BaseFlags marks a row as sent. A row is selected while this bit is
        // clear, whatever the other bits hold.
        const uint hasBeenPushedFlag = BaseModel.HasBeenPushedFlag;

        // Clients and peripherals have no limit or ordering, so every pending row of these goes
        // into each packet.
        var clients = context.Clients
            .Where(c => (c.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .ToList();

        var peripherals = context.Peripherals
            .Where(p => (p.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .ToList();

        // Rows are taken oldest first by Created, at most 500 per packet, and later packets take
        // the rest once this batch is marked pushed. Rows that share a Created value have no
        // defined order among themselves.
        var events = context.Events
            .Where(e => (e.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(e => e.Created) // Add ordering to ensure consistent batches
            .Take(500) // Limit batch to first 500 records
            .ToList();

        var variables = context.Variables
            .Where(v => (v.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(v => v.Created) // Add ordering to ensure consistent batches
            .Take(500) // Limit batch to first 500 records
            .ToList();

        // Documents use the same oldest-first selection with a cap of 25 per packet, as do reports
        // and suite results below.
        var documents = context.Documents
            .Where(d => (d.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(d => d.Created) // Add ordering to ensure consistent batches
            .Take(25) // Limit batch to first 25 records
            .ToList();

        var reports = context.Reports
            .Where(r => (r.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(r => r.Created) // Add ordering to ensure consistent batches
            .Take(25) // Limit batch to first 25 records
            .ToList();

        var testSuiteResults = context.TestSuiteResults
            .Where(tsr => (tsr.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(tsr => tsr.Created) // Add ordering to ensure consistent batches
            .Take(25) // Limit batch to first 25 records
            .ToList();

        // Optimize TestResults query by using the already retrieved testSuiteResults
        var testSuiteIds = testSuiteResults.Select(tsr => tsr.Id).ToList();
        // Only results that belong to the suites in this batch are included. Contains on the id
        // list becomes an IN filter; with no suites the list is empty and no results are loaded.
        var testResults = context.TestResults
            .Where(tr => (tr.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag &&
                         testSuiteIds.Contains(tr.TestSuiteResultId))
            .ToList();

        // Each packet gets a new Guid id and a UTC creation time, so two calls never share an id,
        // even with identical contents.
        return new SyncPacket
        {
            Id = Guid.NewGuid().ToString(),
            Created = DateTime.UtcNow,
            Clients = clients,
            Peripherals = peripherals,
            Events = events,
            Variables = variables,
            Documents = documents,
            Reports = reports,
            TestSuiteResults = testSuiteResults,
            TestResults = testResults
        };
    }

    /// <summary>
    /// Marks all data entities in the specified sync packet as pushed to the server and persists the changes to the
    /// database.
    /// </summary>
    /// <remarks>This method sets the 'has been pushed' flag on all entities included in the sync packet and
    /// saves the updated state to the database. Use this method after successfully transmitting sync packet data to a
    /// remote server to reflect the synchronization state in the local database.</remarks>
    /// <param name="syncPacket">The sync packet containing all entities to be marked as pushed. Cannot be null.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async ValueTask MarkSyncedDataAsPushedAsync(SyncPacket syncPacket)
    {
        // A new context is needed because the packet's entities are detached from the context that
        // loaded them, or came from deserialization.
        await using var ctx = Manager.Instance.GetContext();
        const uint hasBeenPushedFlag = BaseModel.HasBeenPushedFlag;

        // OR keeps all other bits of BaseFlags, and setting the bit on a row that already has it
        // changes nothing.
        syncPacket.Clients.ForEach(c => c.BaseFlags |= hasBeenPushedFlag);
        syncPacket.Peripherals.ForEach(p => p.BaseFlags |= hasBeenPushedFlag);
        syncPacket.Events.ForEach(e => e.BaseFlags |= hasBeenPushedFlag);
        syncPacket.Variables.ForEach(v => v.BaseFlags |= hasBeenPushedFlag);
        syncPacket.Documents.ForEach(d => d.BaseFlags |= hasBeenPushedFlag);
        syncPacket.Reports.ForEach(r => r.BaseFlags |= hasBeenPushedFlag);
        syncPacket.TestSuiteResults.ForEach(tsr => tsr.BaseFlags |= hasBeenPushedFlag);
        syncPacket.TestResults.ForEach(tr => tr.BaseFlags |= hasBeenPushedFlag);

        // UpdateRange attaches the detached entities and marks all their properties modified, so
        // each full row is written back, not only BaseFlags. Related entities reachable from them
        // are attached as well.
        ctx.UpdateRange(syncPacket.Clients);
        ctx.UpdateRange(syncPacket.Peripherals);
        ctx.UpdateRange(syncPacket.Events);
        ctx.UpdateRange(syncPacket.Variables);
        ctx.UpdateRange(syncPacket.Documents);
        ctx.UpdateRange(syncPacket.Reports);
        ctx.UpdateRange(syncPacket.TestSuiteResults);
        ctx.UpdateRange(syncPacket.TestResults);

        // A single save writes the flags for every collection in the packet.
        await ctx.SaveChangesAsync();
    }

    /// <summary>
    /// Compresses a SyncPacket object using deflate compression for efficient storage or transmission.
    /// </summary>
    /// <remarks>This method serializes the provided SyncPacket and compresses the result using deflate
    /// compression, reducing the data size for storage or network transfer. The method is suitable for scenarios where
    /// bandwidth or storage optimization is required.</remarks>
    /// <param name="syncPacket">The SyncPacket instance to compress. Cannot be null.</param>
    /// <returns>A byte array containing the compressed and serialized SyncPacket data.</returns>
    public byte[] CompressSyncPacket(SyncPacket syncPacket)
    {
        using var memoryStream = new MemoryStream();
        // This uses the serializer defaults, not JsonSerializerOptions, so property names keep
        // their declared casing and nulls are written. Reading still works because the read
        // options match names case-insensitively.
        JsonSerializer.Serialize(memoryStream, syncPacket);
        var compressedStream = new MemoryStream();
        // This is raw deflate with no zlib or gzip header, so the receiver must inflate raw
        // deflate. The stream must be disposed before ToArray so the final block is flushed.
        using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Compress))
        {
            var syncPacketJsonBytes = memoryStream.ToArray();
            deflateStream.Write(syncPacketJsonBytes, 0, syncPacketJsonBytes.Length);
        }
        // Disposing the deflate stream also closed compressedStream, but MemoryStream.ToArray
        // still returns the contents of a closed stream.
        return compressedStream.ToArray();
    }

    /// <summary>
    /// Decompresses and deserializes a previously compressed sync packet from a byte array.
    /// </summary>
    /// <remarks>The decompression uses the deflate algorithm. The method assumes that the input data was
    /// compressed using the expected serialization format. If the decompressed data contains null-termination
    /// characters, they are removed before deserialization. The method does not perform decryption.</remarks>
    /// <param name="compressedSyncPacket">The byte array containing the deflate-compressed sync packet data to be decompressed and deserialized.
    /// Cannot be null.</param>
    /// <returns>A SyncPacket object representing the decompressed and deserialized data. Returns null if the JSON
    /// content is null.</returns>
    public SyncPacket? DeCompressSyncPacket(byte[] compressedSyncPacket)
    {
        using var memoryStream = new MemoryStream(compressedSyncPacket);
        using var memoryStreamOut = new MemoryStream();
        using var deflateStream = new DeflateStream(memoryStream, CompressionMode.Decompress);
        
        deflateStream.CopyTo(memoryStreamOut);
        memoryStreamOut.Seek(0, SeekOrigin.Begin);
        // StreamReader defaults to UTF-8. Leading and trailing NUL characters, such as zero
        // padding after the JSON, are removed before parsing.
        var jsonAsString = (new StreamReader(memoryStreamOut)).ReadToEnd().Trim('\0');
        try
        {
            return JsonSerializer.Deserialize<SyncPacket>(jsonAsString, JsonSerializerOptions);
        }
        catch (JsonException jex)
        {
            // On a parse error, the text is cut at the position the reader reported, which drops
            // whatever follows that point, and then parsed once more. A second failure is not
            // caught.
            jsonAsString = jsonAsString[..(int)jex.BytePositionInLine!.Value];
            return JsonSerializer.Deserialize<SyncPacket>(jsonAsString, JsonSerializerOptions);
        }
    }

    /// <summary>
    /// Gets the total number of data items contained in the specified synchronization packet.
    /// </summary>
    /// <remarks>The returned value includes all data items across the supported collections in the
    /// synchronization packet. Use this method to quickly determine the amount of data to be processed or transferred
    /// without iterating over each collection individually.</remarks>
    /// <param name="syncPacket">The synchronization packet whose data items are to be counted. Cannot be null.</param>
    /// <returns>The total number of data items in all collections of the synchronization packet.</returns>
    public int GetSyncPacketDataCount(SyncPacket syncPacket) =>
        syncPacket.Clients.Count +
        syncPacket.Peripherals.Count +
        syncPacket.Events.Count +
        syncPacket.Variables.Count +
        syncPacket.Documents.Count +
        syncPacket.Reports.Count +
        syncPacket.TestSuiteResults.Count +
        syncPacket.TestResults.Count;

    /// <summary>
    /// Converts a SyncPacket instance to its JSON string representation.
    /// </summary>
    /// <remarks>The serialization uses the service's configured JsonSerializerOptions. If one or more properties in the SyncPacket contain null references, those values are omitted from the resulting JSON string.</remarks>
    /// <param name="syncPacket">The SyncPacket object to serialize. Cannot be null.</param>
    /// <returns>A JSON string representing the serialized form of the specified SyncPacket. If one or more
    /// properties in the SyncPacket contain null references, those values are omitted from
    /// the resulting JSON string.</returns>                                                                       
    public string ConvertToJson(SyncPacket syncPacket)
    {
        return JsonSerializer.Serialize(syncPacket, JsonSerializerOptions);
    }
    
}
