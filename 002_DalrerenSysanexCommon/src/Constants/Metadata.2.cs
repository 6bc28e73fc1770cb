/*
 * Optional JSON metadata for a Constant. DeviceAppMode and the Supported strings are expressions
 * that Constant evaluates to numbers; the remaining fields are kept as read.
 */
namespace Dalreren.Sysanex.Common.Constants;

public class Metadata
{
    public string? BaseDisFirmwareRevisionRegex { get; set; }
    public string? DeviceAppMode { get; set; }
    public string? SupportedBulks { get; set; }
    public string? SupportedRebootAppModes { get; set; }
    public string? SupportedVariables { get; set; }
    public string? SupportedActions { get; set; }
    public string? SupportedReports { get; set; }
    public Platform[]? Platforms { get; set; }
    public string[]? EnumValues { get; set; }
    public string? Group { get; set; }
    public int Steps { get; set; }
    public string? Action { get; set; }
}
