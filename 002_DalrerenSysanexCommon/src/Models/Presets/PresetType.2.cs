/*
 * Preset kinds. ShoeProfile is the only one besides the zero-valued Unknown.
 */
namespace Dalreren.Sysanex.Common.Models.Presets;

public enum PresetType
{
    Unknown,
    ShoeProfile
}
