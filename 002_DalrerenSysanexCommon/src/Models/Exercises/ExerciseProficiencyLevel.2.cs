/*
 * Three proficiency levels with explicit values from 0 (Basic) to 2 (Advanced).
 */
namespace Dalreren.Sysanex.Common.Models.Exercises;

public enum ExerciseProficiencyLevel
{
    Basic = 0,
    Intermediate = 1,
    Advanced = 2
}
