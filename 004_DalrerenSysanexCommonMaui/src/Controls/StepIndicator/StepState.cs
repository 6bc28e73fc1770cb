/*
 * Display state of one step in a step indicator: Upcoming, Active or Completed.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.StepIndicator;

public enum StepState
{
    Upcoming,
    Active,
    Completed
}
