/*
 * Says whether a preset setting adjusts a value by scaling or by an offset.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum PresetSettingOperationType
{
    Unknown      = 0,
    Scale        = 1,
    Offset       = 2
}
