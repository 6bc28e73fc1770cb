/*
 * Report exception; the parameterless constructor leaves the message to the Exception default.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public class ReportException : BaseException
{
  public ReportException(string message) : base(message)
  {

  }

  public ReportException()
  {

  }
}
