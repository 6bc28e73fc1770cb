/*
 * Sync packet contract: build a packet from the database, compress it or decompress bytes back
 * into a packet, count its data or convert it to JSON, and mark its data as pushed.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.SyncPackets;

public interface ISyncPacketService
{
    SyncPacket CreateSyncPacketFromDatabase();

    ValueTask MarkSyncedDataAsPushedAsync(SyncPacket syncPacket);

    byte[] CompressSyncPacket(SyncPacket syncPacket);

    SyncPacket DeCompressSyncPacket(byte[] compressedSyncPacket);

    int GetSyncPacketDataCount(SyncPacket syncPacket);

    string ConvertToJson(SyncPacket syncPacket);
}
