/*
 * TCP exception that always needs a message, optionally wrapping the underlying cause.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public class TcpException : BaseException
{
  public TcpException(string message, Exception inner) :
    base(message, inner)
  {

  }

  public TcpException(string message) : base(message)
  {

  }
}
