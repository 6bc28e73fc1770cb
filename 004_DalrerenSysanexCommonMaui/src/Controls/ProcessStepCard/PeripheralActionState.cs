/*
 * State of a peripheral action step: Idle, InProgress, Completed or Failed.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard
{
    public enum PeripheralActionState { Idle, InProgress, Completed, Failed }
}
