/*
 * Describes one operation on a variable: its kind, plus an optional offset and an optional scale.
 */
namespace Dalreren.Sysanex.Common.Models.Presets
{
    public class PresetSettingOperation
    {
        public string VariableId { get; set; }

        public double? Offset { get; set; }

        public double? Scale { get; set; }

        public PresetSettingOperationType OperationType { get; set; }
    }
}
