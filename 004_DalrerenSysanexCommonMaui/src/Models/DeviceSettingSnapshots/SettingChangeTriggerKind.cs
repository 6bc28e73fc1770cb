/*
 * Records what caused a device setting change; Unknown is the zero default value.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.DeviceSettingSnapshots;

public enum SettingChangeTriggerKind
{
    Unknown,
    Manual,
    ActionSideEffect,
    AutomationRule
}
