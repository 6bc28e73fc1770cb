/*
 * Exercise kinds with fixed values. Unknown is 8, the last value, not 0 as in most enums here.
 */
namespace Dalreren.Sysanex.Common.Models.Exercises;

public enum ExerciseType
{
    LeftRightShift = 0,
    ForwardBackwardShift = 1,
    StandingUp = 2,
    SittingDown = 3,
    StairAscent = 4,
    StairAscentLeadingSoundSide = 5,
    StairDescent = 6,
    Bouncing = 7,
    Unknown = 8
}
