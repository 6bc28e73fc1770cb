/*
 * Says how a preset setting is applied: as a scale or as an offset. Unknown is the zero default.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum PresetSettingOperationType
{
    Unknown,
    Scale,
    Offset
}
