/*
 * Exception with a fixed "Not connected" message and no other data.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public class NotConnectedException : BaseException
{
  public NotConnectedException() : base("Not connected")
  {

  }
}
