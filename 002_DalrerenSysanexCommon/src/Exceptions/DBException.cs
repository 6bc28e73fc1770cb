/*
 * Database exception whose parameterless constructor supplies a default message; the others take a
 * message and an optional inner exception.
 */
namespace Dalreren.Sysanex.Common.Exceptions;

public class DbException : BaseException
{
  public DbException() : base("Db exception")
  {

  }

  public DbException(string message) : base(message)
  {

  }

  public DbException(string message, Exception inner) :
    base(message, inner)
  {

  }
}
