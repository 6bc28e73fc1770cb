/*
 * Abstract root of the library's exception types, offering message, message-with-inner and
 * parameterless constructors.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public abstract class BaseException : Exception
{
  public BaseException(string message) : base(message)
  {

  }

  public BaseException(string message, Exception inner) :
    base(message, inner)
  {

  }

  public BaseException()
  {

  }
}
