/*
 * A named device family and the serial numbers listed for it.
 */
namespace Dalreren.Sysanex.Common.Constants;
public class Family
{
    public string? Name { get; set; }
    public string[]? SerialNumbers { get; set; }
}
