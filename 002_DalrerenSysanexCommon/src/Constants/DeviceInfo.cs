/*
 * Read-only description of a device: names, numeric value, serial number and a firmware-revision
 * support flag. Only this assembly can set it.
 */
namespace Dalreren.Sysanex.Common.Constants
{
    public class DeviceInfo
    {
        public string Name { get; internal set; }
        public long Value { get; internal set; }
        public string PlatformName { get; internal set; }
        public string FamilyName { get; internal set; }
        public string SerialNumber { get; internal set; }
        public bool SupportsVarBaseDisFirmwareRevision { get; internal set; }
    }
}
