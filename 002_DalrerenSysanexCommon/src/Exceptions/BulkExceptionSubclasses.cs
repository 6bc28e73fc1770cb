/*
 * Two BulkException kinds with fixed messages, one for CRC mismatch, one for size mismatch.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public class BulkCrcException : BulkException
{
  public BulkCrcException() : base("Bulk CRC mismatch")
  {

  }
}

public class BulkSizeException : BulkException
{
  public BulkSizeException() : base("Bulk Size mismatch")
  {

  }
}
