/*
 * Preset kinds; ShoeProfile is the only kind besides Unknown at 0.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum PresetType
{
    Unknown = 0,
    ShoeProfile = 1
}
