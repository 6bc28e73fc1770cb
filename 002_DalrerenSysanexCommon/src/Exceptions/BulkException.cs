/*
 * Exception holding a received bulk byte payload with its expected CRC, expected size and two ids,
 * and computing the actual CRC and length from that payload. The expected values and ids have
 * internal setters, so only code in this assembly fills them in.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Exceptions;

public partial class BulkException : BaseException
{
  public BulkException(string message) : base(message)
  {

  }

  public BulkException()
  {

  }

  public byte[]? Bulk { get; set; } = null!;

  public ushort ExpectedCrc { get; internal set; }
  /// <summary>
  /// Recomputed with CRC16Utils on every read; a null Bulk gives 0.
  /// </summary>
  public ushort ActualCrc
  {
    get
    {
      if (this.Bulk is null)
      {
        return 0;
      }

      return CRC16Utils.CRC16(this.Bulk);
    }
  }

  public uint ExpectedSize { get; internal set; }
  public uint ActualSize
  {
    get
    {
      return (uint?)this.Bulk?.Length ?? 0;
    }
  }

  public byte SendId { get; internal set; }
  public byte TransmitId { get; internal set; }
}
