/*
 * Exercise movement kinds with implicit values, so Unknown is 8 and inserting members renumbers
 * the ones after them.
 */
namespace Dalreren.Sysanex.Common.Models.Exercises;

public enum ExerciseType
{
    LeftRightShift,
    ForwardBackwardShift,
    StandingUp,
    SittingDown,
    StairAscent,
    StairAscentLeadingSoundSide,
    StairDescent,
    Bouncing,
    Unknown
}
