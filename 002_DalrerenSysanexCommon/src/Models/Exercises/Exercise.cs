/*
 * Describes an exercise by id, type, proficiency level and an optional list of supported
 * peripheral types.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models.Exercises;

public class Exercise
{
    public Guid Id { get; set; }
    public ExerciseType Type { get; set; }
    public List<PeripheralType>? SupportedPeripheralTypes { get; set; }
    public ExerciseProficiencyLevel ProficiencyLevel { get; set; }
}
