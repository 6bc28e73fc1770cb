/*
 * Flags enum, so Knee | Foot (value 3) covers both. Unknown is zero, meaning no flag is set.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

[Flags]
public enum PresetPeripheralType
{
    Unknown = 0,
    Knee = 1,
    Foot = 2
}
