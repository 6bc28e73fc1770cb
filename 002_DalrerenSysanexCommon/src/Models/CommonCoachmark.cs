/*
 * Coachmark entry holding an id and whether it was read.
 */
namespace Dalreren.Sysanex.Common.Models;

public class CommonCoachmark
{
  public string Id { get; set; }
  public bool IsRead { get; set; }
}
