/*
 * Enumerates adapter access states; Unknown is zero, so it is the default value.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public enum AdapterAccessState
{
    Unknown, UnAvailable, Disabled, Denied, Available, PermissionDenied, OperatingSystemDisabled
}
