/*
 * Three ordered proficiency levels, from Basic at 0 to Advanced at 2.
 */
namespace Dalreren.Sysanex.Common.Models.Exercises;

public enum ExerciseProficiencyLevel
{
    Basic = 0,
    Intermediate = 1,
    Advanced = 2
}
