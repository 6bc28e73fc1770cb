/*
 * Holds the header names for application name and version as fixed strings.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public static class CustomRequestHeaders
{
    public static string App { get; } = "Application-Name";
    public static string AppVersion { get; } = "Application-Version";
}
