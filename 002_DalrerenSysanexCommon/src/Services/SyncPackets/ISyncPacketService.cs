/*
 * Builds a sync packet from the local database, compresses and decompresses it, counts its data,
 * converts it to JSON, and marks its data as pushed.
 */
using Dalreren.Sysanex.Common.Models;
using System.Threading.Tasks;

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
