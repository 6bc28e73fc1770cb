/*
 * A named platform, whether it supports BaseDisFirmwareRevision, and its families.
 */
namespace Dalreren.Sysanex.Common.Constants;
public class Platform
{
    public string? Name { get; set; }
    public bool SupportsBaseDisFirmwareRevision { get; set; }
    public Family[]? Families { get; set; }
}
