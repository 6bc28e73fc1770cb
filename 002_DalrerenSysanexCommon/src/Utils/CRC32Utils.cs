using System.Text;

namespace Dalreren.Sysanex.Common.Utils;

/// <summary>
/// Table-driven CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320, initial and final XOR 0xFFFFFFFF).
/// </summary>
public static class CRC32Utils
{
    private static readonly uint[] table = Enumerable.Range(0, 256).Select(n =>
    {
        var c = (uint)n;
        for (var k = 0; k < 8; k++)
            c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        return c;
    }).ToArray();

    public static uint CRC32(string s) => CRC32(Encoding.ASCII.GetBytes(s));

    public static uint CRC32(ReadOnlySpan<byte> buffer)
    {
        var crc = 0xFFFFFFFF;
        foreach (var b in buffer)
            crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        return crc ^ 0xFFFFFFFF;
    }
}
