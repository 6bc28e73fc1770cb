/*
 * Holds what is known about one device application: name, numeric value, firmware revision
 * pattern, capability masks and mode. Setters are internal, so only this assembly fills it.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants;

public class DeviceAppInfo
{
    public string? Name { get; internal set; }
    public long Value { get; internal set; }
    public string? FirmwareRevisionRegex { get; internal set; }
    public uint SupportedBulks { get; internal set; }
    public uint SupportedVariables { get; internal set; }
    public uint SupportedReports { get; internal set; }
    public uint SupportedActions { get; internal set; }
    public uint DeviceAppMode { get; internal set; }
    public string? DeviceAppModeName { get; internal set; }
    public uint SupportedRebootModes { get; internal set; }
}
