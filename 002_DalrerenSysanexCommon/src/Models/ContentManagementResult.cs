/*
 * Wraps a typed result array that starts empty rather than null.
 */
namespace Dalreren.Sysanex.Common.Models;

public sealed class ContentManagementResult<T>
{
  public T[] Results { get; set; } = Array.Empty<T>();
}
