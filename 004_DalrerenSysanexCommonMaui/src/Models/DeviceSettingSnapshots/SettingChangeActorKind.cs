/*
 * Records who made a device setting change; Unknown is the zero default value.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.DeviceSettingSnapshots;

public enum SettingChangeActorKind
{
    Unknown,
    User,
    Clinician,
    System
}
