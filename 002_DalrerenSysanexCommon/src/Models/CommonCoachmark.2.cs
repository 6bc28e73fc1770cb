/*
 * Pairs a coachmark Id with whether it has been read.
 */
namespace Dalreren.Sysanex.Common.Models;

public class CommonCoachmark
{
    public string Id { get; set; }
    public bool IsRead { get; set; }
}
