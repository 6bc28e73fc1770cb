/*
 * Plain data model for an exercise: its identifier, its type, the peripheral types it supports and
 * its proficiency level.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models.Exercises
{
    public class Exercise
    {
        public Guid Id { get; set; }

        public ExerciseType Type { get; set; }
        
        public List<PeripheralType> SupportedPeripheralTypes { get; set; }
        
        public ExerciseProficiencyLevel ProficiencyLevel { get; set; }
    }
}
