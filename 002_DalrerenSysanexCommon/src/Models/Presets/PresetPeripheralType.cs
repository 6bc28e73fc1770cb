/*
 * Bit flags, so Knee | Foot gives 3 and marks both peripheral kinds.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

[Flags]
public enum PresetPeripheralType
{
    Unknown   = 0,    
    Knee      = 1 << 0,
    Foot      = 1 << 1
}
