/*
 * Builds, stores and transfers batches of records that have not yet been pushed, using bit 31 of
 * each entity's BaseFlags as the pushed marker. The expected order is to create a packet from the
 * database, compress it or convert it to JSON for sending, and after a successful push call the
 * mark method with the same packet. That call sets the bit so the next packet skips those rows.
 * Decompression reverses the compression and parses the JSON back into a packet.
 */
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.SyncPackets;

public class SyncPacketService : ISyncPacketService
{
    /// <summary>
    /// Used for decompression and ConvertToJson but not for compression. Because names are read
    /// case-insensitively, the PascalCase names that compression writes with default options still
    /// bind on read.
    /// </summary>
    private JsonSerializerOptions JsonSerializerOptions { get; } = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReferenceHandler = ReferenceHandler.IgnoreCycles,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
        PropertyNameCaseInsensitive = true,
        WriteIndented = true
    };

    public SyncPacket CreateSyncPacketFromDatabase()
    {
        using BionicDbContext dbContext = Manager.Instance.GetContext();
        // Bit 31 is clear for rows that have not been pushed.
        const uint hasBeenPushedFlag = 1u << 31;

        // Clients and peripherals are taken in full, while the other sets are capped and
        // oldest-first by Created: 500 events and variables, 25 documents and reports, and 50 test
        // results. Records left over go into later packets.
        var unsyncedClients = dbContext.Clients
            .Where(c => (c.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .ToList();
        var unsyncedPeripherals = dbContext.Peripherals
            .Where(p => (p.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .ToList();
        var unsyncedEvents = dbContext.Events
            .Where(e => (e.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(e => e.Created)
            .Take(500)
            .ToList();
        var unsyncedVariables = dbContext.Variables
            .Where(v => (v.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(v => v.Created)
            .Take(500)
            .ToList();
        var unsyncedDocuments = dbContext.Documents
            .Where(d => (d.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(d => d.Created)
            .Take(25)
            .ToList();
        var unsyncedReports = dbContext.Reports
            .Where(r => (r.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(r => r.Created)
            .Take(25)
            .ToList();
        var unsyncedTestResult = dbContext.TestResults
            .Where(tr => (tr.BaseFlags & hasBeenPushedFlag) != hasBeenPushedFlag)
            .OrderBy(tr => tr.Created)
            .Take(50)
            .ToList();

        var syncPacket = new SyncPacket
        {
            Id = Guid.NewGuid().ToString(),
            Created = DateTime.UtcNow,
            Clients = unsyncedClients,
            Peripherals = unsyncedPeripherals,
            Events = unsyncedEvents,
            Variables = unsyncedVariables,
            Documents = unsyncedDocuments,
            Reports = unsyncedReports,
            TestResults = unsyncedTestResult
        };
        return syncPacket;
    }

    public async ValueTask MarkSyncedDataAsPushedAsync(SyncPacket syncPacket)
    {
        // A new context is used because the packet's entities came from a context that has already
        // been disposed.
        BionicDbContext dbContext = Manager.Instance.GetContext();
        try
        {
            const uint hasBeenPushedFlag = 1u << 31; // 2147483648

            // OR only adds the bit. Flags 5 become 5 | 2147483648 = 2147483653, and the other bits
            // are kept.
            syncPacket.Clients.ForEach(c => c.BaseFlags |= hasBeenPushedFlag);
            syncPacket.Peripherals.ForEach(p => p.BaseFlags |= hasBeenPushedFlag);
            syncPacket.Events.ForEach(e => e.BaseFlags |= hasBeenPushedFlag);
            syncPacket.Variables.ForEach(v => v.BaseFlags |= hasBeenPushedFlag);
            syncPacket.Documents.ForEach(d => d.BaseFlags |= hasBeenPushedFlag);
            syncPacket.Reports.ForEach(r => r.BaseFlags |= hasBeenPushedFlag);
            syncPacket.TestResults.ForEach(tr =>
            {
                tr.BaseFlags |= hasBeenPushedFlag;
                foreach (var list in tr.TestResultPointLists)
                {
                    // Sets the same pushed bit on each point list that can be reached from the
                    // test result.
                    list.BaseFlags |= (1L << 31); // 2147483648
                }
            });

            // UpdateRange attaches the detached entities as modified, together with the graphs
            // reachable from them, so SaveChangesAsync writes every column back, not only the
            // flags.
            dbContext.UpdateRange(syncPacket.Clients);
            dbContext.UpdateRange(syncPacket.Peripherals);
            dbContext.UpdateRange(syncPacket.Events);
            dbContext.UpdateRange(syncPacket.Variables);
            dbContext.UpdateRange(syncPacket.Documents);
            dbContext.UpdateRange(syncPacket.Reports);
            dbContext.UpdateRange(syncPacket.TestResults);

            await dbContext.SaveChangesAsync();
        }
        finally
        {
            // The context is disposed even when saving throws, and in that case the rows stay
            // unmarked.
            dbContext.Dispose();
        }
    }

    public byte[] CompressSyncPacket(SyncPacket syncPacket)
    {
        using var syncPacketStream = new MemoryStream();
        JsonSerializer.Serialize(syncPacketStream, syncPacket);
        var compressedSyncPacketStream = new MemoryStream();
        // The deflate stream must be disposed before ToArray so that its final compressed block is
        // written.
        using (var deflateStream = new DeflateStream(compressedSyncPacketStream, CompressionMode.Compress))
        {
            byte[] data = syncPacketStream.ToArray();
            deflateStream.Write(data, 0, data.Length);
        }

        return compressedSyncPacketStream.ToArray();
    }

    public SyncPacket DeCompressSyncPacket(byte[] compressedSyncPacket)
    {
        using var compressedStream = new MemoryStream(compressedSyncPacket);
        using var returnStream = new MemoryStream();
        using var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress);
        deflateStream.CopyTo(returnStream);
        // CopyTo leaves the position at the end, so the stream is rewound before it is read.
        returnStream.Seek(0, SeekOrigin.Begin);
        // Trim only strips NUL characters at the two ends of the string.
        string syncPacketJsonString = new StreamReader(returnStream).ReadToEnd().Trim('\0');

        try
        {
            SyncPacket? deCompressedSyncPacket =
                JsonSerializer.Deserialize<SyncPacket>(syncPacketJsonString, JsonSerializerOptions);
            return deCompressedSyncPacket;
        }
        catch (JsonException e)
        {
            // Temporary fix, to make it at least possible to de-serialize the SyncPacket
            // Issue is that somewhere in the json data, we currently seem to get a `\0` character, due to toJson
            // serializer not trimming the numeric types values, even though they have `FixedLength` set to true.
            syncPacketJsonString = syncPacketJsonString.Substring(0, (int)e.BytePositionInLine!);
            // Parses only the text before the position the exception reports. If this second parse
            // fails too, the exception propagates.
            SyncPacket? deCompressedSyncPacket =
                JsonSerializer.Deserialize<SyncPacket>(syncPacketJsonString, JsonSerializerOptions);
            return deCompressedSyncPacket;
        }
    }

    public int GetSyncPacketDataCount(SyncPacket syncPacket)
    {
        // Counts only top-level records, so point lists are not included: 3 clients and 500 events
        // give 503.
        return syncPacket.Clients.Count + syncPacket.Peripherals.Count + syncPacket.Events.Count +
               syncPacket.Variables.Count + syncPacket.Documents.Count + syncPacket.Reports.Count +
               syncPacket.TestResults.Count;
    }

    public string ConvertToJson(SyncPacket syncPacket)
    {
        // Writes indented camelCase JSON that leaves out default-valued properties, and writes
        // null where a reference would form a cycle.
        return JsonSerializer.Serialize(syncPacket, JsonSerializerOptions);
    }
}
